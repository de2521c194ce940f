/*
 * Exposes the preview host to the client as an external form called through COM dispatch IDs: the
 * client hands over a parent window holder and then calls the lifecycle, sizing, focus and state
 * methods. ParentWindowCreated reparents the native handle of the host's WinForms container under
 * the client's window and shows it; ParentWindowDestroyed hides and unparents it. State calls and
 * the selection manager are forwarded to the host's PreviewManagerEx, which then shows the preview
 * in the container. SupportsServiceImpl reports the service names this object answers to.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Forms.Integration;
using DXP;
using Plugins.RevisionAspects.Previews.Wpf;
using SCH;
using VaultExplorer.Common.Managers;
using VaultExplorer.Common.Utils;
using VaultExplorer.Common.Wpf.Utils;
using Control = System.Windows.Forms.Control;

namespace Plugins.RevisionAspects.Previews.Wpf
{
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    public sealed class PreviewRevisionAspectAdapter : SupportService, IExternalForm, IEDesignData_PreviewFrame, VaultExplorer.Common.Interfaces.IView, IModelEditorSelectionManagerController
    {
        #region Fields

        private readonly PreviewHost previewHost = new PreviewHost();

        #endregion

        #region Properties

        private Control ContentHost
        {
            get { return previewHost.Content; }
        }

        private IExternalFormHolder ParentWindow { get; set; }

        #endregion

        public object ViewContent
        {
            get { return null; }
        }

        [DispId(1980)]
        public void SetState_PreviewForReleasedFile(object argVault, string argDItemRevisionGUID, string argFilePath, int argFileType)
        {
            // The argument order differs from this method's signature: the file path goes before
            // the revision GUID, and the int file type is cast to TULB_ReleasedFileType.
            previewHost.Manager.SetState((IEDMS_Vault) argVault,
                                         argFilePath,
                                         argDItemRevisionGUID,
                                         (TULB_ReleasedFileType) argFileType);
        }

        [DispId(2882)]
        public void SetState_Preview(string argFilePath, string argModelName)
        {
            previewHost.Manager.SetStatePreview(argFilePath, argModelName);
        }

        [DispId(49)]
        public void SetParentWindow(object argParentWindow)
        {
            // Anything that is not an IExternalFormHolder, including null, is treated as losing
            // the parent: the container is detached and hidden, and the whole preview host is
            // disposed.
            ParentWindow = argParentWindow as IExternalFormHolder;

            if(ParentWindow == null)
            {
                ParentWindowDestroyed();
                previewHost.Dispose();
            }
        }

        [DispId(50)]
        public void ParentWindowCreated()
        {
            // Without a holder, or when the holder gives a zero parent handle, the container is
            // hidden instead of attached.
            if(ParentWindow == null)
            {
                Hide();
                return;
            }

            IntPtr parentWindowHandle = Utils.ToIntPtr(ParentWindow.GetParentWindow());
            if(parentWindowHandle == IntPtr.Zero)
            {
                Hide();
                return;
            }

            // SetParent works on native handles, so reading ContentHost.Handle here creates the
            // container's window handle if it does not exist yet.
            WindowsAPI.SetParent(ContentHost.Handle, parentWindowHandle);
            Show();
        }

        [DispId(51)]
        public void ParentWindowDestroyed()
        {
            Hide();
            WindowsAPI.SetParent(ContentHost.Handle, IntPtr.Zero);
        }

        [DispId(52)]
        public void GetBounds(ref int left, ref int top, ref int width, ref int height)
        {
            Rectangle bounds = ContentHost.Bounds;
            left = bounds.Left;
            top = bounds.Top;
            width = bounds.Width;
            height = bounds.Height;
        }

        [DispId(53)]
        public string GetCaption()
        {
            return ContentHost.Text;
        }

        [DispId(54)]
        public uint GetHandle()
        {
            return (uint)(int)ContentHost.Handle;
        }

        [DispId(58)]
        public void Show()
        {
            ContentHost.Visible = true;
        }

        [DispId(55)]
        public void Hide()
        {
            ContentHost.Visible = false;
        }

        [DispId(56)]
        public void SetBounds(int argLeft, int argTop, int argWidth, int argHeight)
        {
            ContentHost.SetBounds(argLeft, argTop, argWidth, argHeight);
        }

        [DispId(57)]
        public void SetFocus()
        {
            // Focus is only requested when WinForms would accept it; otherwise the call does
            // nothing.
            if(ContentHost.Visible
            && ContentHost.Enabled
            && ContentHost.CanFocus)
            {
                ContentHost.Focus();
            }
        }

        [DispId(59)]
        public void FocusFirstTabStop()
        {
            // When the ElementHost is attached, has a child and that child does not already hold
            // keyboard focus, focus moves to a direct child and a failure is only logged. In all
            // other cases, including WPF content that already has focus, the container itself is
            // focused through SetFocus.
            UIElement focusable = previewHost.ElementHost.Child;
            if(previewHost.ElementHost.Parent != null
            && focusable != null
            && !(focusable.IsFocused
                 || focusable.IsKeyboardFocusWithin))
            {
                if(!focusable.TryFocusDirectChild())
                {
                    Logger.Debug($"Cannot focus {GetType().Name} content!");
                }
                return;
            }

            SetFocus();
        }

        // ReSharper disable once InconsistentNaming
        [DispId(523487)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void SetManager(object argManager)
        {
            previewHost.Manager.SetSelectionManager((IModelEditorSelectionManager) argManager);
        }

        // ReSharper disable once InconsistentNaming
        [DispId(523488)]
        public void ResetManager()
        {
            previewHost.Manager.ResetSelectionManager();
        }

        protected override bool SupportsServiceImpl(string argServiceName)
        {
            // Matched with exact, case-sensitive string equality; any other name is decided by the
            // base class.
            return argServiceName == "EDesignData_PreviewFrame"
                || argServiceName == "ExternalForm"
                || argServiceName == "ModelEditorSelectionManagerController"
                || base.SupportsServiceImpl(argServiceName);
        }
    }
}
