/*
 * Runs a Windows Forms window that hosts a PreviewRevisionAspectAdapter and shows one file in it.
 * The file path and an optional model name come from the command line. The adapter gets the form's
 * window handle through FrameWindowHolder, then ParentWindowCreated, then its first bounds, in
 * that order. It is resized to the client area on every Resize, given the file once the form is
 * first shown, and detached from the form on close. Main returns 1 when no file is given, and 0
 * once the window has closed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DXP;
using Plugins.RevisionAspects.Previews.Wpf;

namespace HostExample
{
    /// <summary>
    /// Plays the native client's part: a frame window that embeds the preview frame and shows one file in it.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// Windows Forms needs its UI thread to run in a single-threaded apartment.
        /// </summary>
        [STAThread]
        private static int Main(string[] args)
        {
            if(args.Length < 1)
            {
                Console.Error.WriteLine("Usage: HostExample <file> [model name]");
                return 1;
            }

            string filePath = args[0];
            // A missing second argument gives an empty model name, never null.
            string modelName = args.Length > 1 ? args[1] : string.Empty;

            using(Form frame = new Form { Text = "Simulation model preview", ClientSize = new Size(800, 600) })
            {
                PreviewRevisionAspectAdapter adapter = new PreviewRevisionAspectAdapter();

                adapter.SetParentWindow(new FrameWindowHolder(frame));
                adapter.ParentWindowCreated();
                // The initial size is set directly, because Resize only fires on later changes.
                SetBoundsToClientArea(adapter, frame);
                frame.Resize += (sender, e) => SetBoundsToClientArea(adapter, frame);
                // Shown fires once, on first display, so the file is loaded once and only after
                // the frame is on screen.
                frame.Shown += (sender, e) =>
                {
                    adapter.SetState_Preview(filePath, modelName);
                    adapter.FocusFirstTabStop();
                };
                // Detaches the adapter from the frame when the form closes, before the using block
                // disposes the form.
                frame.FormClosed += (sender, e) => adapter.SetParentWindow(null);

                Application.Run(frame);
            }
            return 0;
        }

        private static void SetBoundsToClientArea(PreviewRevisionAspectAdapter adapter, Form frame)
        {
            // ClientRectangle always starts at 0,0. An 800 by 600 client area gives SetBounds(0,
            // 0, 800, 600), which fills the whole frame.
            Rectangle clientArea = frame.ClientRectangle;
            adapter.SetBounds(clientArea.Left, clientArea.Top, clientArea.Width, clientArea.Height);
        }
    }

    /// <summary>
    /// Holds the preview frame in the client's frame window.
    /// </summary>
    internal sealed class FrameWindowHolder : IExternalFormHolder
    {
        private readonly Form frame;

        public FrameWindowHolder(Form frame)
        {
            this.frame = frame;
        }

        public int GetParentWindow()
        {
            // Reading Handle creates the form's native window if it does not exist yet. The
            // interface carries the handle as an int.
            return frame.Handle.ToInt32();
        }
    }
}
