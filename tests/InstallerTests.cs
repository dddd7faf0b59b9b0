/*
 * Exercises FSConfigUtility against temporary EXE.xml launch files: adding and removing the
 * module's Launch.Addon entry while other add-ons stay, refusing a file whose root is not
 * SimBase.Document, and writing a new file from scratch.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ModuleInstaller;
using Xunit;

namespace Tests
{
    public class InstallerTests
    {
        const string module = "fs cabin crew module for FSX";

        /// <summary>
        /// Picks out this module's entries by their Name element, so the other add-on in the file
        /// is never counted.
        /// </summary>
        private static XElement[] ourEntries(string file)
        {
            return XDocument.Load(file).Root.Elements("Launch.Addon").Where(e => (string)e.Element("Name") == module).ToArray();
        }

        [Fact]
        public void ActivateKeepsWhatWasThereAndDeactivateRemovesItOnce()
        {
            string file = Path.Combine(Helpers.TempDir(), "EXE.xml");
            // The file starts with one other add-on, which must survive both the activation and
            // the deactivation.
            File.WriteAllText(file, "<?xml version=\"1.0\"?><SimBase.Document Type=\"Launch\" version=\"1,0\"><Launch.Addon><Name>Other</Name><Path>other.exe</Path></Launch.Addon></SimBase.Document>");
            FSConfigUtility utility = new FSConfigUtility();

            utility.ActivateAutoStart(file, "C:\\fscabincrew\\fscabincrewmodule.exe", null);
            XElement entry = Assert.Single(ourEntries(file));
            Assert.Equal("False", (string)entry.Element("Disabled"));
            Assert.Equal("C:\\fscabincrew\\fscabincrewmodule.exe", (string)entry.Element("Path"));
            // With null as the last argument, no CommandLine element is written.
            Assert.Null(entry.Element("CommandLine"));
            // Two entries: the other add-on and the one just added.
            Assert.Equal(2, XDocument.Load(file).Root.Elements("Launch.Addon").Count());
            // A second activation throws a ControlledError instead of adding a duplicate entry.
            Assert.Equal("fs cabin crew module is already configured!",
                Assert.Throws<ControlledError>(() => utility.ActivateAutoStart(file, "x.exe", null)).Message);

            utility.DeactivateAutoStart(file);
            Assert.Empty(ourEntries(file));
            Assert.Equal("Other", (string)XDocument.Load(file).Root.Element("Launch.Addon").Element("Name"));
            // Deactivating when no entry is left throws rather than passing silently.
            Assert.Equal("fs cabin crew module is not configured!",
                Assert.Throws<ControlledError>(() => utility.DeactivateAutoStart(file)).Message);
        }

        [Fact]
        public void AFileWithoutOneSimBaseDocumentIsRefused()
        {
            string file = Path.Combine(Helpers.TempDir(), "EXE.xml");
            // A root other than SimBase.Document is refused with a ControlledError.
            File.WriteAllText(file, "<Other/>");
            Assert.Equal("File doesn't have expected format!",
                Assert.Throws<ControlledError>(() => new FSConfigUtility().ActivateAutoStart(file, "m.exe", null)).Message);
        }

        [Fact]
        public void ActivateFromScratchWritesANewFile()
        {
            string file = Path.Combine(Helpers.TempDir(), "EXE.xml");
            new FSConfigUtility().ActivateAutoStartFromScratch(file, "m.exe");
            Assert.Equal("SimBase.Document", XDocument.Load(file).Root.Name.LocalName);
            Assert.Equal("m.exe", (string)Assert.Single(ourEntries(file)).Element("Path"));
        }
    }
}
