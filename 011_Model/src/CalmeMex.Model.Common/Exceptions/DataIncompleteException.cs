/*
 * Exception for incomplete data, with the usual constructors for a message, an inner cause and
 * runtime serialization.
 */
using System;
using System.Runtime.Serialization;

namespace CalmeMex.Model.Common.Exceptions
{
    [Serializable]
    public class DataIncompleteException : Exception
    {
        public DataIncompleteException()
        {
        }

        public DataIncompleteException(string message)
            : base(message)
        {
        }

        public DataIncompleteException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Used by the serializer when it rebuilds the exception from stored data.
        /// </summary>
        protected DataIncompleteException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }
    }
}
