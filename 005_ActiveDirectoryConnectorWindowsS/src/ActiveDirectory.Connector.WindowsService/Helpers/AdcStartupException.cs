/*
 * Defines a serializable exception carrying an optional message and inner exception.
 */
using System;
using System.Runtime.Serialization;

namespace CalmeMex.ActiveDirectory.Connector.WindowsService.Helpers
{
    [Serializable]
    public class AdcStartupException : Exception
    {
        public AdcStartupException()
        { }

        public AdcStartupException(string message) : base(message)
        { }

        public AdcStartupException(string message, Exception inner) : base(message, inner)
        { }

        /// <summary>
        /// Rebuilds the exception from serialized data, which the Serializable attribute pattern
        /// requires.
        /// </summary>
        protected AdcStartupException(SerializationInfo info, StreamingContext context) : base(info, context)
        { }
    }
}
