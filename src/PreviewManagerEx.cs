/*
 * Extends the base preview manager so that PreviewHost can supply license-type previews through an
 * event and is told about every preview shown.
 */
using System;
using Plugins.RevisionAspects.Previews.Wpf;
using VaultExplorer.Common.RevisionAspects.Classes;
using VaultExplorer.Common.RevisionAspects.Classes.BasicPreviews;

namespace Plugins.RevisionAspects.Previews.Wpf
{
    /// <summary>
    /// A preview manager that passes the shown preview on to its view host and lets the host create WPF previews.<br/>
    /// A call to <see cref="Reset"/> without an error message clears the preview of the view host.
    /// </summary>
    internal sealed class PreviewManagerEx : PreviewManager
    {
        /// <summary>
        /// Starts with an empty handler, so raising the event never needs a null check.
        /// </summary>
        public event EventHandler<CreatePreviewRequestedEventArgs> CreatePreviewRequested = (s, e) => {};

        private readonly PreviewHost viewHost;

        public PreviewManagerEx(PreviewHost viewHost)
        {
            this.viewHost = viewHost;
        }

        public override void Reset(string errorMessage = "")
        {
            base.Reset(errorMessage);

            // Whitespace-only messages count as no message, so they clear the host too.
            if(string.IsNullOrWhiteSpace(errorMessage))
            {
                viewHost?.SetPreview(null);
            }
        }

        protected override IPreview CreatePreview(PreviewType previewType)
        {
            // Without a host, or for any type other than License, creation stays with the base
            // class; otherwise subscribers get the first chance and the base is the fallback when
            // none sets Preview.
            if(viewHost == null
            || previewType != PreviewType.License)
            {
                return base.CreatePreview(previewType);
            }

            CreatePreviewRequestedEventArgs args = new CreatePreviewRequestedEventArgs(previewType);
            CreatePreviewRequested(this, args);

            return args.Preview
                   ?? base.CreatePreview(previewType);
        }

        protected override void ShowView(IPreview preview)
        {
            // The host is updated first for every preview; WPF previews then skip the base
            // display, which only WinForms previews reach.
            viewHost?.SetPreview(preview);

            if(preview is IWpfPreview)
            {
                return;
            }

            base.ShowView(preview);
        }

        internal class CreatePreviewRequestedEventArgs : EventArgs
        {
            public CreatePreviewRequestedEventArgs(PreviewType type)
            {
                Type = type;
            }

            public PreviewType Type { get; }

            public IPreview Preview { get; set; }
        }
    }
}
