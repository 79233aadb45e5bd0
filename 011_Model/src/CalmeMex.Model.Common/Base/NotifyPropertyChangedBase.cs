using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace CalmeMex.Model.Common
{
    /// <summary>
    /// Raises PropertyChanged and marks the object modified when a property changes, except while objects are being initialised
    /// </summary>
    [Serializable]
    public abstract class NotifyPropertyChangedBase : INotifyPropertyChanged
    {
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// While true (objects being filled from storage or copied), changes do not mark objects modified
        /// </summary>
        public static bool IsInitialising { get; set; }

        public bool IsModified { get; set; }

        protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;

            field = value;
            if (!IsInitialising) IsModified = true;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            return true;
        }
    }
}
