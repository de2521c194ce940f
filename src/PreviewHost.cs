/*
 * Hosts whichever preview the preview manager shows inside one WinForms container. The container
 * switches between the manager's own WinForms control and a WPF view wrapped in an ElementHost.
 * The constructor creates the manager and subscribes to its preview-creation request, so
 * license-type previews become SimModelSimplePreviewModel views, and then fetches the manager's
 * control. The manager calls SetPreview back on this host, which rebuilds the container's children
 * on each call.
 */
using System;
using System.Windows;
using System.Windows.Forms.Integration;
using VaultExplorer.Common.RevisionAspects.Classes;
using VaultExplorer.Common.RevisionAspects.Classes.BasicPreviews;
using Control = System.Windows.Forms.Control;

namespace Plugins.RevisionAspects.Previews.Wpf
{
    internal sealed class PreviewHost : IDisposable
    {
        #region Fields

        private readonly Control previewControl;
        private readonly ElementHost elementHost;
        private readonly PreviewManagerEx previewManager;

        private bool isDisposed;

        /// <summary>
        /// Outer container exposed as Content; each SetPreview clears it and then adds exactly one
        /// child.
        /// </summary>
        private readonly Control contentHost = new System.Windows.Forms.UserControl();

        #endregion

        #region Constructors

        public PreviewHost(ElementHost elementHost = null)
        {
            // A passed-in host is reused, and is still docked and later disposed by this object.
            this.elementHost = elementHost
                               ?? new ElementHost();
            this.elementHost.Dock = System.Windows.Forms.DockStyle.Fill;

            previewManager = new PreviewManagerEx(this);
            previewManager.CreatePreviewRequested += OnCreatePreviewRequested;

            previewControl = previewManager.GetControl();
            previewControl.Dock = System.Windows.Forms.DockStyle.Fill;
        }

        #endregion

        #region Properties

        public PreviewManagerEx Manager
        {
            get { return previewManager; }
        }

        public Control Content
        {
            get { return contentHost; }
        }

        public ElementHost ElementHost
        {
            get { return elementHost; }
        }
        #endregion

        #region Public Methods

        public void Dispose()
        {
            // Guarded by isDisposed so repeated calls do nothing; each host is disposed only if
            // WinForms has not already started or finished disposing it.
            if(!isDisposed)
            {
                isDisposed = true;

                previewManager.Dispose();

                if(!elementHost.IsDisposed && !elementHost.Disposing)
                {
                    elementHost.Dispose();
                }

                if(!contentHost.IsDisposed && !contentHost.Disposing)
                {
                    contentHost.Dispose();
                }
            }
        }

        public void SetPreview(IPreview preview)
        {
            // Layout is suspended across the clear-and-add so the container lays out once, on
            // ResumeLayout(true); the finally resumes it even if building the view throws.
            Content.SuspendLayout();

            try
            {
                Content.Controls.Clear();

                SetPreviewCore(preview);
            }
            finally
            {
                Content.ResumeLayout(true);
            }
        }

        #endregion

        #region Event Handling

        private void OnCreatePreviewRequested(object sender, PreviewManagerEx.CreatePreviewRequestedEventArgs e)
        {
            // Leaves the request alone if another subscriber already supplied a preview or the
            // type is not License. The new view binds to the model, and the model's ViewContent is
            // the view that SetPreviewCore later places in the ElementHost.
            if(e.Preview != null
            || e.Type != PreviewType.License)
            {
                return;
            }

            SimModelSimplePreviewModel viewModel = new SimModelSimplePreviewModel();
            SimModelSimplePreview preview = new SimModelSimplePreview();
            preview.DataContext = viewModel;
            viewModel.ViewContent = preview;

            e.Preview = viewModel;
        }

        #endregion

        #region Private Methods
        void SetPreviewCore(IPreview preview)
        {
            // Detaches any previous WPF view first. A WPF preview is shown through the
            // ElementHost, with ViewContent cast to UIElement as its child; any other preview,
            // including null, shows the manager's WinForms control.
            elementHost.Child = null;

            IWpfPreview wpf = preview as IWpfPreview;
            if(wpf != null)
            {
                previewControl.Parent = null;

                contentHost.Controls.Add(elementHost);
                elementHost.Child = (UIElement)wpf.GetView().ViewContent;
                elementHost.Parent = contentHost;
                return;
            }

            contentHost.Controls.Add(previewControl);

            previewControl.Parent = contentHost;
        }
        #endregion
    }
}
