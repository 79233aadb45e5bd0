/*
 * Declares the COM interface through which Active Directory returns a 64-bit integer value as two
 * 32-bit halves.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ActiveDs
{
    /// <summary>
    /// The GUID together with TypeIdentifier lets the runtime treat this declaration as the same
    /// COM interface when it is declared elsewhere.
    /// </summary>
    [Guid("9068270B-0939-11D1-8BE1-00C04FD8D503")]
    [TypeIdentifier]
    [ComImport]
    public interface IADsLargeInteger
    {
        [DispId(2)]
        int HighPart
        {
            // The runtime supplies the body through COM, and values cross as 4-byte signed
            // integers.
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(2)]
            [return: MarshalAs(UnmanagedType.I4)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(2)]
            [param: In]
            [param: MarshalAs(UnmanagedType.I4)]
            set;
        }

        [DispId(3)]
        int LowPart
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(3)]
            [return: MarshalAs(UnmanagedType.I4)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(3)]
            [param: In]
            [param: MarshalAs(UnmanagedType.I4)]
            set;
        }
    }
}
