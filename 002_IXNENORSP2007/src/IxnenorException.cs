using System;
using System.Runtime.Serialization;

namespace IXNENOR.SP2007
{
    /// <summary>
    /// Custom IXNENOR exception.
    /// </summary>
    public class IxnenorException : Exception, ISerializable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IxnenorException"/> class.
        /// </summary>
        public IxnenorException()
            : this(String.Empty)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="IxnenorException"/> class
        /// with a specified error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public IxnenorException(string message)
            : this(message, null)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="IxnenorException"/> class
        /// with a specified error message and a reference to the inner exception 
        /// that is the cause of this exception.
        /// </summary>
        /// <param name="message">Explanation of the error.</param>
        /// <param name="exc">Inner exception.</param>
        public IxnenorException(string message,
                             Exception exc)
            : base(message, exc)
        {
            // Every construction logs, including the parameterless and message-only overloads, so
            // creating an exception writes an event even if it is never thrown. The event is
            // IxnenorExceptionOccured, so it gets code 10. The message is passed as an argument
            // to a "{0}" format rather than as the format itself, so braces in it never break
            // string.Format.
            Logger.Instance.LogError(LoggerEvents.IxnenorExceptionOccured, exc, "{0}", message);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IxnenorException"/> class.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="StreamingContext"/> that contains contextual information about the source or destination.</param>
        protected IxnenorException(SerializationInfo info,
                                StreamingContext context)
            : base(info, context)
        { }
    }
}
