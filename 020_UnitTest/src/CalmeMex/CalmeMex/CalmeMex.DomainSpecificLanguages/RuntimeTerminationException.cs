/*
 * An exception that can carry the RuntimeErrorDetails of the error that ended a script.
 */
using System;
using System.Runtime.Serialization;

namespace CalmeMex.DomainSpecificLanguages
{
    [Serializable]
    public class RuntimeTerminationException : Exception
    {
        public RuntimeErrorDetails TerminatingError { get; set; }

        public RuntimeTerminationException()
        {
        }

        public RuntimeTerminationException(string message) : base(message)
        {
        }

        public RuntimeTerminationException(string message, Exception inner) : base(message, inner)
        {
        }

        protected RuntimeTerminationException(
            SerializationInfo info,
            StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// This is the only constructor that sets TerminatingError; with every other constructor it
        /// stays null.
        /// </summary>
        public RuntimeTerminationException(string message, RuntimeErrorDetails runtimeError) : base(message)
        {
            TerminatingError = runtimeError;
        }
    }
}
