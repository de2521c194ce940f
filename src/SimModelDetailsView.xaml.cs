/*
 * Code-behind of a WPF user control that only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Plugins.RevisionAspects.Previews.Wpf
{
    public partial class SimModelDetailsView : UserControl
    {
        public SimModelDetailsView()
        {
            this.InitializeComponent();
        }
    }
}
