// Stand-in for Xamarin.Android's Android.Views and Android.Widget (Mono.Android): views, the inflater, the adapter base and
// section indexer. The layout files are not in the repository, so an inflated view makes each child the first time
// FindViewById asks for its id (of the type asked for) and gives the same child after that. Nothing is drawn.
using System;
using System.Collections.Generic;
using Android.Graphics;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8,
    }

    public class View
    {
        private readonly Dictionary<int, View> _children = new Dictionary<int, View>();
        private readonly Dictionary<int, Java.Lang.Object> _tags = new Dictionary<int, Java.Lang.Object>();

        public event EventHandler Click;

        public ViewStates Visibility { get; set; }

        public bool Enabled { get; set; } = true;

        public T FindViewById<T>(int id) where T : View
        {
            if (!_children.TryGetValue(id, out View child))
                _children[id] = child = (View)Activator.CreateInstance(typeof(T));
            return (T)child;
        }

        public void SetTag(int key, Java.Lang.Object tag)
        {
            _tags[key] = tag;
        }

        public Java.Lang.Object GetTag(int key)
        {
            return _tags.TryGetValue(key, out Java.Lang.Object tag) ? tag : null;
        }

        public virtual void SetBackgroundColor(Color color)
        {
        }

        /// <summary>
        /// Calls the click handlers; true when there was one
        /// </summary>
        public virtual bool PerformClick()
        {
            EventHandler click = Click;
            click?.Invoke(this, EventArgs.Empty);
            return click != null;
        }
    }

    public class ViewGroup : View
    {
    }

    public class LayoutInflater
    {
        public View Inflate(int resource, ViewGroup root)
        {
            return new View();
        }
    }
}

namespace Android.Widget
{
    using Android.Views;

    public class TextView : View
    {
        public string Text { get; set; }
    }

    public class Button : TextView
    {
    }

    public class ImageView : View
    {
    }

    public abstract class BaseAdapter<T>
    {
        public abstract T this[int position] { get; }

        public abstract int Count { get; }

        public abstract long GetItemId(int position);

        public abstract View GetView(int position, View convertView, ViewGroup parent);
    }

    public interface ISectionIndexer
    {
        int GetPositionForSection(int sectionIndex);

        int GetSectionForPosition(int position);

        Java.Lang.Object[] GetSections();
    }
}
