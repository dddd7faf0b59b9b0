using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using FSCabinCrewCore;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Runs the built module as the simulator starts it, against the SimConnect stand-in playing a
    /// short flight file, and reads what the simulator was shown and told to do.
    /// </summary>
    public class ModuleTests
    {
        const string gate = "sample Title=Demo Airliner; Plane Latitude=41.29; Plane Longitude=2.07; SIM ON GROUND=1";
        const string outsideDemo = "text: FS Cabin Crew: Your are outside allowed demo area. FS Cabin Crew will end now. Plase visit http://www.addon-site.example";
        /// <summary>
        /// Ending a flight removes the three in-flight items and brings back the start entry of the
        /// English crew, the only crew in the tests that use it.
        /// </summary>
        static readonly string[] endFlight = { "menu delete: End flight", "menu delete: Captain: final approach", "menu delete: Captain: turbulence", "menu add: Start flight - English" };

        private static string[] fly(params string[] flight)
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            string file = Path.Combine(Helpers.TempDir(), "flight.txt");
            File.WriteAllLines(file, flight);
            // The module gets its own directory as its one argument.
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(dir, "fscabincrewmodule.exe") + "\" \"" + dir + "\"");
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            start.EnvironmentVariables["SIMCONNECT_FLIGHT"] = file;
            using (Process module = Process.Start(start))
            {
                string output = module.StandardOutput.ReadToEnd();
                // ReadToEnd returns only once the module closes its output; the wait then gives it
                // up to sixty seconds to exit.
                Assert.True(module.WaitForExit(60000));
                return output.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(l => l.TrimEnd('\r')).ToArray();
            }
        }

        /// <summary>
        /// With eventsSent, the parking-brake and seat-belt events come first; then the start entry
        /// is swapped for the three in-flight items.
        /// </summary>
        private static string[] started(bool eventsSent)
        {
            List<string> lines = new List<string>();
            if (eventsSent)
                lines.AddRange(new[] { "event: PARKING_BRAKES", "event: CABIN_SEATBELTS_ALERT_SWITCH_TOGGLE" });
            lines.AddRange(new[] { "menu delete: Start flight - English", "menu add: End flight", "menu add: Captain: final approach", "menu add: Captain: turbulence" });
            return lines.ToArray();
        }

        [Fact]
        public void MenuHasAStartEntryPerCrew()
        {
            Helpers.UseTempAppData();
            new DataService().saveCrewList(new List<Crew> { new Crew("Catalan", "ca"), new Crew("Spanish", "es") });
            // The flight file has only a gate sample, so the output is just the menu built at
            // startup: the demo entry and one start entry per saved crew.
            Assert.Equal(new[] { "menu add: FSCabinCrew Demo", "menu add: Start flight - Catalan", "menu add: Start flight - Spanish" }, fly(gate));
        }

        [Fact]
        public void FlightStartsAndEndsFromTheMenuAndOnACrash()
        {
            Helpers.UseTempAppData();
            // A crash with no flight ends nothing, and a start sends the events only for what the
            // last sample, taken before the start or not, shows off.
            string[] output = fly(
                "crash",
                "menu End flight",
                gate + "; Brake Parking Position=1; CABIN SEATBELTS ALERT SWITCH=1",
                "menu Start flight - English",
                gate + "; Brake Parking Position=0; CABIN SEATBELTS ALERT SWITCH=0",
                "menu End flight",
                "menu Start flight - English",
                "crash",
                gate);
            // Trace: the first End flight has no menu item yet; the first start follows a sample
            // with brake and belts on, so no events; the second start follows one with both off,
            // so both events; the last crash ends the second flight.
            string[] expected = new[] { "menu add: FSCabinCrew Demo", "menu add: Start flight - English", "menu item not found: End flight" }
                .Concat(started(false)).Concat(endFlight).Concat(started(true)).Concat(endFlight).ToArray();
            Assert.Equal(expected, output);
        }

        [Fact]
        public void FlightEndsOnResumeOnlyWhenTheAircraftChanged()
        {
            Helpers.UseTempAppData();
            string[] output = fly(
                "menu Start flight - English",
                gate,
                "pause", "resume",
                gate,
                "pause", "resume",
                gate.Replace("Demo Airliner", "Other Airliner"));
            // The same title after the first resume changes nothing; the other title after the
            // second resume ends the flight.
            Assert.Equal(new[] { "menu add: FSCabinCrew Demo", "menu add: Start flight - English" }.Concat(started(true)).Concat(endFlight), output);

            // A flight ended while paused leaves no pause behind: the next flight's samples count.
            output = fly("menu Start flight - English", "pause", "resume", "pause", "menu End flight", "menu Start flight - English",
                gate.Replace("Plane Longitude=2.07", "Plane Longitude=1.9"));
            Assert.Equal(new[] { outsideDemo }.Concat(endFlight), output.Skip(output.Length - endFlight.Length - 1));
        }

        [Fact]
        public void FlightEndsOutsideTheDemoArea()
        {
            Helpers.UseTempAppData();
            string[] output = fly("menu Start flight - English", gate.Replace("Plane Longitude=2.07", "Plane Longitude=1.9"));
            // Longitude 1.9 lies outside the allowed area, so the demo text comes and the flight
            // ends; only the tail of the output is compared.
            Assert.Equal(new[] { outsideDemo }.Concat(endFlight), output.Skip(output.Length - endFlight.Length - 1));
        }
    }
}
