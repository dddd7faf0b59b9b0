/*
 * Checks, from what ALSA records, that SoundQueue plays queued WAV files one at a time in queue
 * order, that cancelAll drops the files not yet started, and that FSFlight queues each crew
 * announcement at its phase change. Each WAV repeats one sample value, so Helpers.Played can tell
 * which file each recording came from.
 */
using System.IO;
using System.Threading;
using FSCabinCrewCore;
using fscabincrewmodule;
using Xunit;

namespace Tests
{
    public class SoundTests
    {
        // A long sound (one that plays for a second) keeps the queue busy while the rest are queued.
        const int longSound = 300000;

        /// <summary>
        /// Records into a new folder and queues one sound a value, in that order; the first is long.
        /// </summary>
        private static SoundQueue.SoundQueue queueSounds(out string dir, params byte[] values)
        {
            dir = Helpers.TempDir();
            Helpers.Record(dir);
            for (int i = 0; i < values.Length; i++)
                Helpers.WriteWav(Path.Combine(dir, i + ".wav"), values[i], i == 0 ? longSound : 8000);
            SoundQueue.SoundQueue queue = new SoundQueue.SoundQueue();
            for (int i = 0; i < values.Length; i++)
                queue.enQueue(Path.Combine(dir, i + ".wav"));
            return queue;
        }

        [Fact]
        public void QueuedFilesAreAllPlayedInOrder()
        {
            string dir;
            queueSounds(out dir, 0x30, 0x10, 0x20);
            Assert.Equal(new byte[] { 0x30, 0x10, 0x20 }, Helpers.Played(dir, 3));
        }

        [Fact]
        public void CancelAllStopsTheRest()
        {
            string dir;
            SoundQueue.SoundQueue queue = queueSounds(out dir, 0x30, 0x10);
            // Gives the long first sound time to start, so only 0x10 is still waiting when
            // cancelAll runs.
            Thread.Sleep(300);
            queue.cancelAll();
            // Leaves time for a sound that was not cancelled to be recorded.
            Thread.Sleep(2000);
            Assert.Equal(new byte[] { 0x30 }, Helpers.Played(dir, 1));
        }

        [Fact]
        public void FlightPlaysItsAnnouncementsAndFinishesOnlyAtItsEnd()
        {
            string dir = Helpers.TempDir();
            for (int i = 1; i <= 7; i++)
                Helpers.WriteWav(Path.Combine(dir, "crew" + i + ".wav"), (byte)i);
            // The final approach call is still playing when the landing comes.
            Helpers.WriteWav(Path.Combine(dir, "crew8.wav"), 8, longSound);
            Helpers.Record(dir);
            // The constructor queues the first announcement (value 1).
            FSFlight flight = new FSFlight(new Crew("Test", dir));

            fly(flight, 14, 0, true, false);     // at the gate
            fly(flight, 14, 12, true, false);    // taxi
            // Leaving the ground while taxiing starts the climb and queues value 3.
            fly(flight, 600, 140, false, false); // take-off
            fly(flight, 3000, 250, false, false);
            flight.turbulence();
            // A gain of 3010 feet is above the 50-foot limit, so the climb goes on.
            fly(flight, 6010, 250, false, false);
            // A gain of 10 feet ends the climb and queues value 4.
            fly(flight, 6020, 250, false, false); // level: cruise
            // The top altitude is 6020, and 4500 is below 5020, so the descent starts and queues
            // value 5.
            fly(flight, 4500, 250, false, false); // descent
            flight.finalApproach();
            // Touching down on final approach queues value 6, which plays after the long value 8.
            fly(flight, 14, 120, true, false);   // touch-down
            // The parking brakes are set, but 10 knots is not below 3, so the flight is not
            // finished.
            fly(flight, 14, 10, true, true);     // still rolling
            flight.processData(new FlightData { altitude = 14, groundVelocity = 1, onGround = true, parkingBrakes = true });

            Assert.True(flight.isFinished());
            Assert.Equal(new byte[] { 1, 2, 3, 7, 4, 5, 8, 6 }, Helpers.Played(dir, 8));
        }

        private static void fly(FSFlight flight, double altitude, double speed, bool onGround, bool parkingBrakes)
        {
            flight.processData(new FlightData { altitude = altitude, groundVelocity = speed, onGround = onGround, parkingBrakes = parkingBrakes });
            Assert.False(flight.isFinished());
            Thread.Sleep(100);
        }
    }
}
