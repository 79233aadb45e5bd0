// Stand-in for System.DirectoryServices.DirectoryServicesCOMException (see Ldap.cs): an LDAP failure with the HRESULT and message ADSI gives it.
using System.Runtime.InteropServices;

namespace System.DirectoryServices
{
    public class DirectoryServicesCOMException : COMException
    {
        internal DirectoryServicesCOMException(string message, int errorCode, Exception inner) : base(message, inner)
        {
            HResult = errorCode;
        }
    }
}
