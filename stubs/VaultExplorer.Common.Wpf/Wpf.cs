// Stand-in for the host client's API: its WPF view model base, message panel and focus helper.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Altium.Controls.Wpf;

namespace VaultExplorer.Common.Wpf.ViewModels
{
    public class RevisionAspectViewModelBase : NotifyPropertyChangedBase
    {
    }
}

namespace VaultExplorer.Common.Wpf.Views
{
    public class MessagePanelView : UserControl
    {
    }
}

namespace VaultExplorer.Common.Wpf.Utils
{
    public static class UIElementExtensions
    {
        public static bool TryFocusDirectChild(this UIElement element)
        {
            element.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
            return element.IsKeyboardFocusWithin;
        }
    }
}
