/*
 * Assigns the view model before loading the XAML, so its bindings resolve against that model from
 * the start.
 */
using Altium.Controls.Wpf;
using System.Windows.Controls;

namespace Plugins.RevisionAspects.Previews.Wpf
{
    public partial class SimModelPreview : UserControl
    {
        public SimModelPreview(SimModelSimplePreviewModel viewModel)
        {
            this.DataContext = viewModel;
            this.InitializeComponent();
        }
    }
}
