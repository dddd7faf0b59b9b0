using FSCabinCrewCore;

namespace fscabincrewmodule
{
    /// <summary>
    /// Follows one flight through FlightStatus, in the enum's order, from the samples the module
    /// reads every few seconds, and plays the crew's announcement at each change.
    /// </summary>
    public class FSFlight
    {
        // Ground speed in knots above which the aircraft is moving.
        const double TAXI_SPEED = 3;
        // Altitude gained between two samples, in feet, below which the climb is over.
        const double CLIMB_FEET = 50;
        // Feet below the highest altitude reached that make a clear descent.
        const double DESCENT_FEET = 1000;

        private Crew crew;
        private SoundQueue.SoundQueue sounds = new SoundQueue.SoundQueue();
        private FlightStatus status = FlightStatus.ON_GATE;
        private double lastAltitude;
        private double topAltitude;

        public FSFlight(Crew crew)
        {
            this.crew = crew;
            sounds.enQueue(crew.getFile1Path());
        }

        public void processData(FlightData data)
        {
            if (data.onGround && status >= FlightStatus.ASCENDING && status <= FlightStatus.FINAL_APPROACH)
            {
                changeStatus(FlightStatus.LANDED, crew.getFile6Path());
            }
            else if (status == FlightStatus.ON_GATE && data.onGround && data.groundVelocity > TAXI_SPEED)
            {
                changeStatus(FlightStatus.TAXI_TO_RUNWAY, crew.getFile2Path());
            }
            else if (status == FlightStatus.TAXI_TO_RUNWAY && !data.onGround)
            {
                changeStatus(FlightStatus.ASCENDING, crew.getFile3Path());
            }
            else if (status == FlightStatus.ASCENDING && data.altitude - lastAltitude < CLIMB_FEET)
            {
                changeStatus(FlightStatus.CRUISE, crew.getFile4Path());
            }
            else if (status == FlightStatus.CRUISE && data.altitude < topAltitude - DESCENT_FEET)
            {
                changeStatus(FlightStatus.DESCENDING, crew.getFile5Path());
            }
            else if (status == FlightStatus.LANDED && data.parkingBrakes && data.groundVelocity < TAXI_SPEED)
            {
                status = FlightStatus.FINISHED_OK;
            }
            lastAltitude = data.altitude;
            if (data.altitude > topAltitude)
                topAltitude = data.altitude;
        }

        public bool isFinished()
        {
            return status == FlightStatus.FINISHED_OK;
        }

        public void abort()
        {
            sounds.cancelAll();
        }

        /// <summary>
        /// The captain's call: the aircraft is on final approach. Only taken while flying.
        /// </summary>
        public void finalApproach()
        {
            if (status >= FlightStatus.ASCENDING && status <= FlightStatus.DESCENDING)
                changeStatus(FlightStatus.FINAL_APPROACH, crew.getFile8Path());
        }

        /// <summary>
        /// The captain's call: turbulence ahead. The phase is unchanged.
        /// </summary>
        public void turbulence()
        {
            sounds.enQueue(crew.getFile7Path());
        }

        private void changeStatus(FlightStatus newStatus, string announcement)
        {
            status = newStatus;
            sounds.enQueue(announcement);
        }
    }
}
