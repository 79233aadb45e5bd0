/*
 * Wraps a System.Diagnostics.Process behind virtual members so a subclass can replace them, and
 * implicit conversions let code pass a Process where a wrapper is expected and back again. The
 * wrapped members forward straight to the one process the wrapper holds, and disposing the wrapper
 * disposes that process. Equals, GetHashCode and the == and != operators all defer to the wrapped
 * process, so two wrappers around the same Process instance compare equal.
 */
using System;
using System.Diagnostics;

namespace CalmeMex.DesktopAgent.SystrayApp.Helpers;

public class MockableProcess : IDisposable
{
    private readonly Process         _process;
    
    /// <summary>
    /// Set on the first Dispose call so that later calls do nothing.
    /// </summary>
    private bool                     disposedValue;

    /// <summary>
    /// Private, so a wrapper comes either from the public constructor, which makes a fresh Process,
    /// or from the implicit conversion of an existing one.
    /// </summary>
    private MockableProcess(Process process)
    {
        _process = process;
    }

    public MockableProcess()
        : this(new Process())
    {
    }

    public virtual event EventHandler Exited
    {
        add => _process.Exited += value;
        remove => _process.Exited -= value;
    }

    public virtual bool EnableRaisingEvents
    {
        get => _process.EnableRaisingEvents;
        set => _process.EnableRaisingEvents = value;
    }

    public virtual bool HasExited => _process.HasExited;

    public virtual int Id => _process.Id;

    public virtual ProcessModule MainModule => _process.MainModule;

    public virtual string ProcessName => _process.ProcessName;

    protected virtual void Dispose(bool disposing)
    {
        if (!disposedValue)
        {
            if (disposing)
            {
                _process.Dispose();
            }

            disposedValue = true;
        }
    }

    public void Dispose()
    {
        // Do not change this code.  Put clean-up code in 'Dispose(bool disposing)' method
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    public override bool Equals(object obj)
    {
        return obj is MockableProcess process && process != null && _process.Equals(process._process);
    }

    public override int GetHashCode()
    {
        return _process.GetHashCode();
    }

    /// <summary>
    /// Rejects null so every wrapper holds a process: converting a null Process throws
    /// ArgumentNullException instead of producing a null wrapper.
    /// </summary>
    public static implicit operator MockableProcess(Process process)
    {
        return new MockableProcess(process ?? throw new ArgumentNullException(nameof(process)));
    }

    /// <summary>
    /// Hands back the wrapped instance itself, and converting a null wrapper throws
    /// NullReferenceException on the field access.
    /// </summary>
    public static implicit operator Process(MockableProcess mockableProcess)
    {
        return mockableProcess._process;
    }
    public static bool operator ==(MockableProcess a, MockableProcess b)
    {
        if (a is null && b is null)
        {
            return true;
        }

        if (a is null || b is null)
        {
            return false;
        }

        // With both sides non-null, the result depends only on the wrapped processes; for example,
        // two conversions of one Process give a == b as true.
        return a._process == b._process;
    }

    public static bool operator !=(MockableProcess a, MockableProcess b)
    {
        if (a is null && b is null)
        {
            return false;
        }

        if (a is null || b is null)
        {
            return true;
        }

        return a._process != b._process;
    }
}
