/*
 * Describes a disposable directory entry exposing a replaceable property dictionary.
 */
using System;
using System.Collections;
using System.DirectoryServices;

namespace CalmeMex.ActiveDirectory.Interfaces
{
    public interface IDirectoryEntry : IDisposable
    {
        IDictionary Properties { get; set; }
    }
}
