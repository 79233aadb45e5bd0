/*
 * Defines an exception type that adds no data of its own; each constructor hands its message,
 * inner exception or serialized state straight to Exception.
 */
using System;
using System.Runtime.Serialization;

namespace CalmeMex.Model.Common.WebClient
{
    public class MimevelWebException : Exception
    {
        public MimevelWebException()
        {
        }

        public MimevelWebException(string message)
            : base(message)
        {
        }

        public MimevelWebException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Rebuilds the exception from serialized state through the base constructor.
        /// </summary>
        protected MimevelWebException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
