/*
 * Holds one simulation model parameter as a string key and value pair, listed by the preview view
 * model in its parameters collection.
 */
using Altium.Controls.Wpf;

namespace Plugins.RevisionAspects.Previews.Wpf
{
    public class AspectParameter : NotifyPropertyChangedBase
    {
        #region Constructors

        public AspectParameter(string key, string value)
        {
            Key = key;
            Value = value;
        }

        #endregion

        #region Properties

        public string Key { get; set; }
        public string Value { get; set; }

        #endregion
    }
}
