/*
 * Gives each test its own uniquely named folder, under the temporary folder or a given parent, and
 * writes the test files into it. It also reads the plugin's resource strings for comparisons.
 * Dispose deletes the folder with everything in it.
 */
using System;
using System.IO;
using System.Resources;

namespace Plugins.RevisionAspects.Previews.Wpf.Tests
{
    /// <summary>
    /// A fresh temporary folder for one test's files, deleted when the test ends.
    /// </summary>
    internal sealed class TestFolder : IDisposable
    {
        /// <summary>
        /// Reads the resource strings of the assembly that holds SimModelSimplePreviewModel, so
        /// tests compare against the same texts the model shows.
        /// </summary>
        private static readonly ResourceManager Resources = new ResourceManager("Plugins.RevisionAspects.Previews.Wpf.Properties.Resources",
                                                                                typeof(SimModelSimplePreviewModel).Assembly);

        public TestFolder(string parentPath = null)
        {
            // The "N" format gives 32 hex digits without hyphens. CreateDirectory also creates a
            // missing parent, such as the VaultCache folder under the temporary folder.
            Path = System.IO.Path.Combine(parentPath ?? System.IO.Path.GetTempPath(), "SimModelTests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path);
        }

        public string Path { get; }

        public static string Text(string name)
        {
            return Resources.GetString(name);
        }

        public string Write(string fileName, params string[] lines)
        {
            string filePath = System.IO.Path.Combine(Path, fileName);
            // Overwrites any file already there. Every line ends with a newline, the last one
            // included.
            File.WriteAllLines(filePath, lines);
            return filePath;
        }

        public void Dispose()
        {
            // Deleting recursively removes the files written by the test along with the folder.
            Directory.Delete(Path, true);
        }
    }
}
