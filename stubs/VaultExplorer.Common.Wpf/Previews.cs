// Stand-in for the host client's API: its view and preview contracts and its preview manager.
using System;
using System.Windows.Forms;
using DXP;
using SCH;
using VaultExplorer.Common.Interfaces;

namespace VaultExplorer.Common.Interfaces
{
    public interface IView
    {
        object ViewContent { get; }
    }
}

namespace VaultExplorer.Common.RevisionAspects.Classes
{
    public enum PreviewType
    {
        License
    }

    public interface IPreview
    {
        PreviewType Type { get; }

        IView GetView();

        void UpdateView(string modelPath, string componentName = "");

        UserControl GetControl();

        void ClearView();

        void SetParameters(string args);
    }

    public interface IWpfPreview : IPreview, IView
    {
    }
}

namespace VaultExplorer.Common.RevisionAspects.Classes.BasicPreviews
{
    /// <summary>
    /// Owns one WinForms control, on which it shows a WinForms preview's control or a reset message.
    /// The client's own choice of preview is not rebuilt: every file is offered to the license preview.
    /// </summary>
    public class PreviewManager : IDisposable
    {
        private readonly Control control = new UserControl();
        private readonly Label messageLabel = new Label { Dock = DockStyle.Fill };
        private IPreview shownPreview;
        private IModelEditorSelectionManager selectionManager;

        public void SetStatePreview(string filePath, string modelName)
        {
            ShowPreview(filePath, modelName);
        }

        public void SetState(IEDMS_Vault vault, string filePath, string revisionGuid, TULB_ReleasedFileType fileType)
        {
            ShowPreview(filePath, string.Empty);
        }

        public virtual void Reset(string errorMessage = "")
        {
            shownPreview?.ClearView();
            shownPreview = null;

            control.Controls.Clear();
            messageLabel.Text = errorMessage;
            control.Controls.Add(messageLabel);
        }

        protected virtual IPreview CreatePreview(PreviewType previewType)
        {
            return null;
        }

        protected virtual void ShowView(IPreview preview)
        {
            Control previewControl = preview.GetControl();
            if(previewControl != null)
            {
                control.Controls.Clear();
                previewControl.Dock = DockStyle.Fill;
                control.Controls.Add(previewControl);
            }
        }

        public Control GetControl()
        {
            return control;
        }

        public void SetSelectionManager(IModelEditorSelectionManager manager)
        {
            selectionManager = manager;
        }

        public void ResetSelectionManager()
        {
            selectionManager = null;
        }

        public void Dispose()
        {
            messageLabel.Dispose();
            control.Dispose();
        }

        private void ShowPreview(string filePath, string modelName)
        {
            Reset();

            IPreview preview = CreatePreview(PreviewType.License);
            if(preview != null)
            {
                shownPreview = preview;
                ShowView(preview);
                preview.UpdateView(filePath, modelName);
            }
        }
    }
}
