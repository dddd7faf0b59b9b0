/*
 * Declares nine flight phase values that C# numbers from zero in the order listed.
 */
namespace FSCabinCrewCore
{
    /// <summary>
    /// Flight Status names
    /// </summary>
    public enum FlightStatus
    {
        ON_GATE,
        TAXI_TO_RUNWAY,
        ASCENDING,
        CRUISE,
        DESCENDING,
        FINAL_APPROACH,
        LANDED,
        FINISHED_OK,
        /// <summary>
        /// Last in the list, so its underlying value is 8.
        /// </summary>
        UNKNOWN
    }
}
