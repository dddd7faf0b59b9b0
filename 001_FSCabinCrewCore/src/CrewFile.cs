using System;

namespace FSCabinCrewCore
{
    /// <summary>
    /// Represents a file from a crew.
    /// </summary>
    public class CrewFile
    {
        /// <summary>
        /// A read-only snapshot built by Crew.getStatus; the status is not refreshed when the file
        /// later appears or disappears.
        /// </summary>
        String message;
        String file;
        String status;

        public CrewFile(String message, String file, String status)
        {
            this.message = message;
            this.file = file;
            this.status = status;
        }

        /// <summary>
        /// Message associated with a file
        /// </summary>
        public String Message
        {
            get
            {
                return message;
            }
            set
            {
                this.message = value;
            }
        }

        /// <summary>
        /// File name with path from our directory.
        /// </summary>
        public string File
        {
            // Holds the full path built from the crew's base path, not just the file name.
            get
            {
                return file;
            }
            set
            {
                this.file = value;
            }
        }

        /// <summary>
        /// Status of the file if exists
        /// </summary>
        public string Status
        {
            get
            {
                return status;
            }
            set
            {
                this.status = value;
            }
        }
    }
}
