using System;

namespace FSCabinCrewCore
{
    /// <summary>
    /// Class meant to hold custom exceptions defined inside our program.
    /// </summary>
    public class DataAccessException : Exception
    {
        /// <summary>
        /// This public field hides Exception.Message, so code holding the object as Exception does
        /// not see this text.
        /// </summary>
        public String Message;

        /// <summary>
        /// The base constructor is not given the message.
        /// </summary>
        public DataAccessException(String message)
        {
            this.Message = message;
        }
    }
}
