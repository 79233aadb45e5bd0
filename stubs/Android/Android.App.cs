// Stand-in for Xamarin.Android's Android.App and Android.Content (Mono.Android): Application, Activity, Context, Intent.
// There is no Android runtime: no activity is started (StartActivity is virtual, as in Xamarin, for a host to see the intent),
// and RunOnUiThread runs its action at once on the calling thread.
using System;
using Android.Content;
using Android.Runtime;
using Android.Views;

namespace Android.Content
{
    public abstract class Context
    {
        public virtual void StartActivity(Intent intent)
        {
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        ClearTask = 0x8000,
        NewTask = 0x10000000,
    }

    public class Intent
    {
        public Intent(Context packageContext, Type type)
        {
            Component = new ComponentName(type.FullName);
        }

        public ComponentName Component { get; }

        public ActivityFlags Flags { get; set; }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }
    }

    /// <summary>
    /// The activity an intent names; here the class name is the .NET type's full name (there is no Java class)
    /// </summary>
    public sealed class ComponentName
    {
        public ComponentName(string className)
        {
            ClassName = className;
        }

        public string ClassName { get; }
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
        public bool Debuggable { get; set; }
    }

    public class Application : Context
    {
        public Application(IntPtr javaReference, JniHandleOwnership transfer)
        {
        }
    }

    public class Activity : Context
    {
        private LayoutInflater _layoutInflater;

        public virtual LayoutInflater LayoutInflater => _layoutInflater ?? (_layoutInflater = new LayoutInflater());

        public void RunOnUiThread(Action action)
        {
            action();
        }
    }
}
