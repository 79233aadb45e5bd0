// Stand-in for Xamarin.Android's Android.App and Android.Content (Mono.Android): Application, Activity, Context, Intent, the clipboard.
// There is no Android runtime: no activity is started (StartActivity is virtual, as in Xamarin, for a host to see the intent),
// RunOnUiThread runs its action at once on the calling thread, and the clipboard is the process's own.
using System;
using Android.Content;
using Android.Runtime;
using Android.Views;

namespace Android.Content
{
    public abstract class Context
    {
        public const string ClipboardService = "clipboard";

        private static readonly ClipboardManager Clipboard = new ClipboardManager();

        public virtual void StartActivity(Intent intent)
        {
        }

        /// <summary>The system service of that name; of the services, only the clipboard is here</summary>
        public Java.Lang.Object GetSystemService(string name) => name == ClipboardService ? Clipboard : null;
    }

    public class ClipboardManager : Java.Lang.Object
    {
        public ClipData PrimaryClip { get; set; }
    }

    public class ClipData : Java.Lang.Object
    {
        private readonly Item _item;

        private ClipData(Item item)
        {
            _item = item;
        }

        public static ClipData NewPlainText(string label, string text) => new ClipData(new Item(text));

        public Item GetItemAt(int index) => index == 0 ? _item : throw new IndexOutOfRangeException();

        public class Item : Java.Lang.Object
        {
            public Item(string text)
            {
                Text = text;
            }

            public string Text { get; }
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
            Current = this;
        }

        /// <summary>The process's one Application, which Android creates before its activities</summary>
        internal static Application Current { get; private set; }
    }

    public class Activity : Context
    {
        private LayoutInflater _layoutInflater;

        public Application Application => Application.Current;

        public virtual LayoutInflater LayoutInflater => _layoutInflater ?? (_layoutInflater = new LayoutInflater());

        public void RunOnUiThread(Action action)
        {
            action();
        }
    }
}
