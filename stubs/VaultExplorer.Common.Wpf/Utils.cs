// Stand-in for the host client's API: its logger and its Windows, file and content-type helpers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace VaultExplorer.Common.Managers
{
    public static class Logger
    {
        public static void Debug(string message)
        {
            Console.Error.WriteLine(message);
        }

        public static void Fatal(Exception exception, string message)
        {
            Console.Error.WriteLine(message + Environment.NewLine + exception);
        }
    }
}

namespace VaultExplorer.Common.Utils
{
    public static class WindowsAPI
    {
        /// <summary>
        /// The client's native libraries are not to be had here, so no library is ever loaded.
        /// </summary>
        public static IntPtr LoadLibrary(string path)
        {
            return IntPtr.Zero;
        }

        public static Delegate GetFunctionAddress(IntPtr library, string name, Type delegateType)
        {
            return null;
        }

        public static void SetParent(IntPtr child, IntPtr parent)
        {
            Control childControl = Control.FromHandle(child);
            if(childControl != null)
            {
                childControl.Parent = parent == IntPtr.Zero ? null : Control.FromHandle(parent);
            }
        }
    }

    public static class FileHelper
    {
        public static bool IsPathRelative(string path)
        {
            return !Path.IsPathRooted(path);
        }
    }

    public static class ExternalDropHelper
    {
        private static readonly Dictionary<string, string> DocExtByContentTypeGUID = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "CB8A2ED6-E317-11DF-B822-12313F0024A2", ".SimModel" }
        };

        public static string GetDocExtByContentTypeGUID(string guid)
        {
            string extension;
            return DocExtByContentTypeGUID.TryGetValue(guid, out extension) ? extension : string.Empty;
        }
    }
}
