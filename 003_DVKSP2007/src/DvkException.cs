using System;

namespace DVK.SP2007
{
    /// <summary>
    /// Error in DVK message handling.
    /// </summary>
    public class DvkException : IxnenorException
    {
        /// <summary>
        /// Initializes a new instance with a specified error message.
        /// </summary>
        public DvkException(string message)
            : base(message)
        { }

        /// <summary>
        /// Initializes a new instance with a specified error message and the inner exception
        /// that is the cause of this exception.
        /// </summary>
        public DvkException(string message, Exception exc)
            : base(message, exc)
        { }
    }
}
