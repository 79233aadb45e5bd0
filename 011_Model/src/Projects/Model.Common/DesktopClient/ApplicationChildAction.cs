namespace CalmeMex.Model.Common.DesktopClient
{
    using System;

    /// <summary>
    /// A window a desktop application opens, and what to type into it
    /// </summary>
    [Serializable]
    public class ApplicationChildAction : NotifyPropertyChangedBase
    {
        private string _name;
        private string _windowCaption;
        private string _autoTypeExpression;

        public string Name
        {
            get { return _name; }
            set { SetField(ref _name, value); }
        }

        public string WindowCaption
        {
            get { return _windowCaption; }
            set { SetField(ref _windowCaption, value); }
        }

        public string AutoTypeExpression
        {
            get { return _autoTypeExpression; }
            set { SetField(ref _autoTypeExpression, value); }
        }

        public ApplicationChildAction()
        {
        }

        public ApplicationChildAction(ApplicationChildAction copyFrom)
        {
            Name = copyFrom.Name;
            WindowCaption = copyFrom.WindowCaption;
            AutoTypeExpression = copyFrom.AutoTypeExpression;
        }

        public override bool Equals(object obj)
        {
            return obj is ApplicationChildAction other
                && Name == other.Name
                && WindowCaption == other.WindowCaption
                && AutoTypeExpression == other.AutoTypeExpression;
        }

        public override int GetHashCode()
        {
            return (Name ?? string.Empty).GetHashCode() ^ (WindowCaption ?? string.Empty).GetHashCode() ^ (AutoTypeExpression ?? string.Empty).GetHashCode();
        }
    }
}
