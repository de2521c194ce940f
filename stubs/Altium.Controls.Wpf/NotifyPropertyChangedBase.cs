// Stand-in for the host client's API: the base class of its bindable objects.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Altium.Controls.Wpf
{
    public class NotifyPropertyChangedBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected bool Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            return SetAndNotifyChangedProperties(ref field, value, propertyName);
        }

        protected bool SetAndRun<T>(ref T field, T value, Action action, [CallerMemberName] string propertyName = null)
        {
            if(!Set(ref field, value, propertyName))
            {
                return false;
            }

            action();
            return true;
        }

        protected bool SetAndNotifyChangedProperties<T>(ref T field, T value, params string[] propertyNames)
        {
            if(EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }

            field = value;
            foreach(string propertyName in propertyNames)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
            return true;
        }
    }
}
