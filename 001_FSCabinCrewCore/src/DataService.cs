using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;

using JsonExSerializer;

namespace FSCabinCrewCore
{
    /// <summary>
    /// The class responsible for reading and writting data.
    /// </summary>
    public class DataService
    {
        private String dataFile;
        private String runDirectory;

        /// <summary>
        /// The serializer is built for List&lt;Crew&gt;, so the data file must hold exactly that
        /// list type; any other root type will not round-trip.
        /// </summary>
        private Serializer serializer = new Serializer(typeof(List<Crew>));

        /// <summary>
        /// Constructor
        /// </summary>
        public DataService()
        {
            // Directory running the program
            String[] args = System.Environment.GetCommandLineArgs();
            // The first command-line argument, when given, overrides the executable's folder as
            // the base for the default crew path.
            if (args.Length < 2)
                runDirectory = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
            else
                runDirectory = args[1];

            /// Add ApplicationData/fscabincrew directory
            String fscabincrewDir = Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                "fscabincrew");
            dataFile = fscabincrewDir + "\\data.crew";

            // Create directory
            if (!Directory.Exists(fscabincrewDir))
                Directory.CreateDirectory(fscabincrewDir);

            // This reassignment is the value actually used; it yields the same path as the
            // concatenation above.
            dataFile = Path.Combine(fscabincrewDir, "data.crew");
        }

        /// <summary>
        /// Save list of crews.
        /// </summary>
        /// <param name="crews"></param>
        public void saveCrewList(List<Crew> crews)
        {
            // StreamWriter overwrites the whole file, so the saved list replaces every crew stored
            // before.
            TextWriter writer = new StreamWriter(dataFile);
            serializer.Serialize(crews, writer);
            writer.Close();
        }

        /// <summary>
        /// Load crew list from json file.
        /// </summary>
        /// <returns>List of crews</returns>
        public List<Crew> getCrewList()
        {
            // No file detected, then return default data
            if (!File.Exists(dataFile))
                return getDefaultCrews();

            // A file that fails to parse throws here; the using block still closes the reader.
            using (TextReader reader = new StreamReader(dataFile))
            {
                // Deserializing an empty list is valid, so the count check below is what guarantees
                // callers never get zero crews.
                List<Crew> crews = (List<Crew>)serializer.Deserialize(reader);

                // There were no crews inside the list, so put only the default one
                if (crews.Count < 1)
                    crews = getDefaultCrews();

                return crews;
            }
        }

        /// <summary>
        /// Get default crew
        /// </summary>
        /// <returns></returns>
        private List<Crew> getDefaultCrews()
        {
            List<Crew> crews = new List<Crew>();

            // The default crew is always rebuilt from the run directory, so moving the program
            // moves the default announcement folder too.
            Crew crew = new Crew("English", runDirectory + "\\english");
            crews.Add(crew);

            return crews;
        }
    }
}
