using JsonExSerializer;
using System.Collections.Generic;
using System.IO;
namespace FSCabinCrewCore
{
    /// <summary>
    /// Represents a Crew in the program
    /// </summary>
    public class Crew
    {
        private string name;
        private string basePath;

        /// <summary>
        /// The parameterless constructor and public setters are what the serializer uses to rebuild
        /// crews from the data file.
        /// </summary>
        public Crew()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name"></param>
        /// <param name="basePath"></param>
        public Crew(string name, string basePath)
        {
            this.name = name;
            this.basePath = basePath;
        }

        /// <summary>
        /// The crew name used as identifier in program
        /// </summary>
        public string Name
        {
            get 
            {
                return name;
            }
            set
            {
                this.name = value;
            }
        }

        /// <summary>
        /// Path where the crew is placed
        /// </summary>
        public string BasePath
        {
            get
            {
                return basePath;
            }
            set
            {
                this.basePath = value;
            }
        }

        /// <summary>
        /// Get status of the crew files
        /// </summary>
        /// <returns>List of files with its respective status</returns>
        public List<CrewFile> getStatus()
        {
            List<CrewFile> fileList = new List<CrewFile>();

            // The order of this list is the order shown to the user; each entry pairs a label with
            // crew1 to crew7.
            fileList.Add(new CrewFile("Welcome", getFile1Path(), getFileStatus(getFile1Path())));
            fileList.Add(new CrewFile("Safety advice", getFile2Path(), getFileStatus(getFile2Path())));
            fileList.Add(new CrewFile("Climbing after takeoff", getFile3Path(), getFileStatus(getFile3Path())));
            fileList.Add(new CrewFile("Cruise", getFile4Path(), getFileStatus(getFile4Path())));
            fileList.Add(new CrewFile("Descending to destination", getFile5Path(), getFileStatus(getFile5Path())));
            fileList.Add(new CrewFile("Landed", getFile6Path(), getFileStatus(getFile6Path())));
            // crew8.wav has a path getter but is not part of the status report.
            fileList.Add(new CrewFile("Turbulence", getFile7Path(), getFileStatus(getFile7Path())));

            return fileList;
        }

        /// <summary>
        /// Get path of file 1
        /// </summary>
        /// <returns>The relative path</returns>
        public string getFile1Path()
        {
            // Paths are joined with a backslash, so basePath must not end with one; with basePath
            // "C:\\x" this gives "C:\\x\\crew1.wav". It is relative only when basePath is.
            return basePath + "\\crew1.wav";
        }

        /// <summary>
        /// Get path of file 2
        /// </summary>
        /// <returns>The relative path</returns>
        public string getFile2Path()
        {
            return basePath + "\\crew2.wav";
        }

        /// <summary>
        /// Get path of file 3
        /// </summary>
        /// <returns>The relative path</returns>
        public string getFile3Path()
        {
            return basePath + "\\crew3.wav";
        }

        /// <summary>
        /// Get path of file 4
        /// </summary>
        /// <returns>The relative path</returns>
        public string getFile4Path()
        {
            return basePath + "\\crew4.wav";
        }

        /// <summary>
        /// Get path of file 5
        /// </summary>
        /// <returns>The relative path</returns>
        public string getFile5Path()
        {
            return basePath + "\\crew5.wav";
        }

        /// <summary>
        /// Get path of file 6
        /// </summary>
        /// <returns>The relative path</returns>
        public string getFile6Path()
        {
            return basePath + "\\crew6.wav";
        }

        /// <summary>
        /// Get path of file 7
        /// </summary>
        /// <returns>The relative path</returns>
        public string getFile7Path()
        {
            return basePath + "\\crew7.wav";
        }

        /// <summary>
        /// Get path of file 8
        /// </summary>
        /// <returns>The relative path</returns>
        public string getFile8Path()
        {
            return basePath + "\\crew8.wav";
        }

        /// <summary>
        /// Get file status, wether if it exists or not
        /// </summary>
        /// <param name="file"></param>
        /// <returns>Ok if file exists, Not found if the file does not exists.</returns>
        private string getFileStatus(string file)
        {
            // Presence is checked at call time only; the result is not cached, so call getStatus
            // again after files change.
            if (File.Exists(file))
                return "OK";

            // Callers compare these exact strings, "OK" or "NOT FOUND", so changing their text
            // changes every comparison.
            return "NOT FOUND";
        }
    }
}
