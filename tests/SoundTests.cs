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

        [Fact]
        public void QueuedFilesAreAllPlayedInOrder()
        {
            string dir = Helpers.TempDir();
            Helpers.Record(dir);
            Helpers.WriteWav(Path.Combine(dir, "1.wav"), 0x30, longSound);
            Helpers.WriteWav(Path.Combine(dir, "2.wav"), 0x10);
            Helpers.WriteWav(Path.Combine(dir, "3.wav"), 0x20);
            SoundQueue.SoundQueue queue = new SoundQueue.SoundQueue();
            for (int i = 1; i <= 3; i++)
                queue.enQueue(Path.Combine(dir, i + ".wav"));
            Assert.Equal(new byte[] { 0x30, 0x10, 0x20 }, Helpers.Played(dir, 3));
        }

        [Fact]
        public void CancelAllStopsTheRest()
        {
            string dir = Helpers.TempDir();
            Helpers.Record(dir);
            Helpers.WriteWav(Path.Combine(dir, "long.wav"), 0x30, longSound);
            Helpers.WriteWav(Path.Combine(dir, "next.wav"), 0x10);
            SoundQueue.SoundQueue queue = new SoundQueue.SoundQueue();
            queue.enQueue(Path.Combine(dir, "long.wav"));
            queue.enQueue(Path.Combine(dir, "next.wav"));
            Thread.Sleep(300);
            queue.cancelAll();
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
            FSFlight flight = new FSFlight(new Crew("Test", dir));

            fly(flight, 14, 0, true, false);     // at the gate
            fly(flight, 14, 12, true, false);    // taxi
            fly(flight, 600, 140, false, false); // take-off
            fly(flight, 3000, 250, false, false);
            flight.turbulence();
            fly(flight, 6010, 250, false, false);
            fly(flight, 6020, 250, false, false); // level: cruise
            fly(flight, 4500, 250, false, false); // descent
            flight.finalApproach();
            fly(flight, 14, 120, true, false);   // touch-down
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
