// Stand-in for the host client's API: its collection, command and grid types.
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace Altium.Controls.Wpf
{
    public class ObservableItemsCollection<T> : ObservableCollection<T>
    {
    }

    public class SimpleCommand : ICommand
    {
        private readonly Action action;

        public SimpleCommand(Action action)
        {
            this.action = action;
        }

        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            action();
        }
    }

    public class Grid : System.Windows.Controls.Grid
    {
    }
}
