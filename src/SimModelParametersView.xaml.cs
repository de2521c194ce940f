/*
 * Code-behind of a WPF user control whose constructor only loads its XAML-defined layout.
 */
using System.Windows.Controls;

namespace Plugins.RevisionAspects.Previews.Wpf
{
    public partial class SimModelParametersView : UserControl
    {
        #region Constructors
        public SimModelParametersView()
        {
            this.InitializeComponent();
        }
        #endregion
    }
}
