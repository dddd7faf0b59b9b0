using System.IO;
using System.Threading;
using FSCabinCrewCore;
using fscabincrewmodule;
using Xunit;

namespace Tests
{
    public class SoundTests
    {
        [Fact]
        public void QueuedFilesAreAllPlayedInOrder()
        {
            string dir = Helpers.TempDir();
            Helpers.Record(dir, Path.Combine(dir, "rec.raw"));
            byte[] values = { 0x30, 0x10, 0x20 };
            foreach (byte value in values)
                Helpers.WriteWav(Path.Combine(dir, value + ".wav"), value);
            SoundQueue.SoundQueue queue = new SoundQueue.SoundQueue();
            foreach (byte value in values)
                queue.enQueue(Path.Combine(dir, value + ".wav"));
            Assert.Equal(new byte[] { 0x30, 0x10, 0x20 }, Helpers.Played(dir, 3));
        }

        [Fact]
        public void CancelAllStopsTheRest()
        {
            string dir = Helpers.TempDir();
            string recording = Path.Combine(dir, "piped.raw");
            // A listener that takes a while to start keeps the first, long sound playing.
            Helpers.Record(dir, "|sleep 2; cat >> " + recording);
            Helpers.WriteWav(Path.Combine(dir, "long.wav"), 0x30, 300000);
            Helpers.WriteWav(Path.Combine(dir, "next.wav"), 0x10);
            SoundQueue.SoundQueue queue = new SoundQueue.SoundQueue();
            queue.enQueue(Path.Combine(dir, "long.wav"));
            queue.enQueue(Path.Combine(dir, "next.wav"));
            Thread.Sleep(500);
            queue.cancelAll();
            Thread.Sleep(4000);
            byte[] played = File.ReadAllBytes(recording);
            Assert.Contains((byte)0x30, played);
            Assert.DoesNotContain((byte)0x10, played);
        }

        [Fact]
        public void FlightPlaysItsAnnouncementsAndFinishesOnlyAtItsEnd()
        {
            string dir = Helpers.TempDir();
            for (int i = 1; i <= 8; i++)
                Helpers.WriteWav(Path.Combine(dir, "crew" + i + ".wav"), (byte)i);
            Helpers.Record(dir, Path.Combine(dir, "rec.raw"));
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
