using System.Runtime.InteropServices;

namespace fscabincrewmodule
{
    /// <summary>
    /// One sample of the user aircraft. SimConnect fills the fields in the order and with the
    /// types of the AddToDataDefinition calls in main.initDataRequest.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct FlightData
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string title;
        public double latitude;
        public double longitude;
        public double altitude;
        public double groundVelocity;
        public double heading;
        [MarshalAs(UnmanagedType.Bool)]
        public bool parkingBrakes;
        [MarshalAs(UnmanagedType.Bool)]
        public bool seatBelts;
        [MarshalAs(UnmanagedType.Bool)]
        public bool onGround;
    }
}
