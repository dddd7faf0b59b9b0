/*
 * Checks the crew list that DataService saves and loads, and a crew's status list of its seven
 * sound files, each test first pointing the application-data folder at a fresh temporary
 * directory.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FSCabinCrewCore;
using Xunit;

namespace Tests
{
    public class CoreTests
    {
        [Fact]
        public void DefaultEnglishCrewWhenNoFileOrAnEmptyList()
        {
            string appData = Helpers.UseTempAppData();
            Crew crew = Assert.Single(new DataService().getCrewList());
            Assert.Equal("English", crew.Name);
            Assert.EndsWith("\\english", crew.BasePath);

            // An empty saved list gives back the default crew, just as no file at all does.
            File.WriteAllText(Path.Combine(appData, "fscabincrew", "data.crew"), "[]");
            Assert.Equal("English", Assert.Single(new DataService().getCrewList()).Name);
        }

        [Fact]
        public void SavedCrewsLoadBackAndALaterSaveReplacesThem()
        {
            Helpers.UseTempAppData();
            new DataService().saveCrewList(new List<Crew> { new Crew("Old", "/old") });
            // Two saves in a row: only the second list should load back, so a save replaces rather
            // than appends.
            new DataService().saveCrewList(new List<Crew> { new Crew("Catalan", "/crews/ca"), new Crew("Spanish", "/crews/es") });

            List<Crew> crews = new DataService().getCrewList();
            Assert.Equal(new[] { "Catalan", "Spanish" }, crews.Select(c => c.Name));
            Assert.Equal(new[] { "/crews/ca", "/crews/es" }, crews.Select(c => c.BasePath));
        }

        [Fact]
        public void StatusListsSevenFilesInOrderWithTheirPresence()
        {
            string dir = Helpers.TempDir();
            // Only crew1 and crew7 are written, so exactly the first and last entries should read
            // OK.
            Helpers.WriteWav(Path.Combine(dir, "crew1.wav"), 0x80);
            Helpers.WriteWav(Path.Combine(dir, "crew7.wav"), 0x80);
            List<CrewFile> files = new Crew("Test", dir).getStatus();

            Assert.Equal(new[] { "Welcome", "Safety advice", "Climbing after takeoff", "Cruise", "Descending to destination", "Landed", "Turbulence" },
                files.Select(f => f.Message));
            Assert.Equal(new[] { "OK", "NOT FOUND", "NOT FOUND", "NOT FOUND", "NOT FOUND", "NOT FOUND", "OK" }, files.Select(f => f.Status));
            // The path is joined with a backslash whatever the platform's separator, so that is
            // what the check expects.
            Assert.Equal(dir + "\\crew7.wav", files[6].File);
        }
    }
}
