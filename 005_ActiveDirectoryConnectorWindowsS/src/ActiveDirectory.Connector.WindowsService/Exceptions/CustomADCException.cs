/*
 * Wraps another exception, reusing its message and keeping it as the inner exception.
 */
using System;

namespace CalmeMex.ActiveDirectory.Connector.WindowsService.Exceptions
{
    public class CustomADCException : Exception
    {
        public CustomADCException(Exception exception) : base(exception.Message, exception)
        {
        }
    }
}
