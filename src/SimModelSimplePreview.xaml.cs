/*
 * Code-behind of the WPF view that PreviewHost pairs with SimModelSimplePreviewModel; it only
 * loads its XAML.
 */
using System.Windows.Controls;

namespace Plugins.RevisionAspects.Previews.Wpf
{
    public partial class SimModelSimplePreview : UserControl
    {
        #region Constructors
        public SimModelSimplePreview()
        {
            this.InitializeComponent();
        }
        #endregion
    }
}
