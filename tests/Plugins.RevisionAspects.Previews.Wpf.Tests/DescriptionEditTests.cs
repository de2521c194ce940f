/*
 * Checks when the description of a .SimModel file may be edited and when an edit reaches the file.
 * With the client option on and a file outside the vault cache, setting Description writes it into
 * the file and keeps every other key and section. With the option off, or with the file inside the
 * vault cache, the description is read-only and the file stays byte for byte the same. Loading and
 * clearing never write. Each test sets the option on the shared GlobalVars.Client, and Dispose
 * sets it back to false; the shared xUnit collection keeps these tests from running in parallel
 * with others using that client.
 */
using System;
using System.IO;
using DXP;
using IniParser;
using IniParser.Model;
using Xunit;

namespace Plugins.RevisionAspects.Previews.Wpf.Tests
{
    /// <summary>
    /// Editing the description of a local model, with the client's option set for each test and set back after it.
    /// </summary>
    [Collection("Client")]
    public class DescriptionEditTests : IDisposable
    {
        /// <summary>
        /// The name of the boolean internal option that the tests switch on or off before each run.
        /// </summary>
        private const string NewSimModelDialogOption = "Simulation.NewSimModelDialogForServerComponent";

        /// <summary>
        /// Has a second section and keys besides Description, so the tests can check that a save
        /// keeps them. Unchanged files are compared line by line against this array, so it must
        /// match exactly what TestFolder.Write puts on disk.
        /// </summary>
        private static readonly string[] ResistorModel =
        {
            "[Implementation]",
            "Description=Old text",
            "ModelName=RES",
            "ModelFilename=res.ckt",
            "[Parameter0]",
            "Name=Resistance",
            "Value=1k"
        };

        /// <summary>
        /// xUnit makes a new instance for each test and disposes it afterwards, so the option is
        /// back at false after every test, whatever that test set.
        /// </summary>
        public void Dispose()
        {
            SetOption(false);
        }

        private static void SetOption(bool value)
        {
            IClientHelper.GetInternalOptions(GlobalVars.Client).WriteBoolean(NewSimModelDialogOption, value);
        }

        [Fact]
        public void Description_LocalFileWithTheOptionOn_IsSavedToTheFile()
        {
            SetOption(true);
            using(TestFolder folder = new TestFolder())
            {
                string filePath = folder.Write("Resistor.SimModel", ResistorModel);
                SimModelSimplePreviewModel model = new SimModelSimplePreviewModel();
                model.UpdateView(filePath);
                Assert.False(model.IsDescriptionReadOnly);

                model.Description = "New text";

                IniData data = new FileIniDataParser().ReadFile(filePath);
                Assert.Equal("New text", data["Implementation"]["Description"]);
                Assert.Equal("RES", data["Implementation"]["ModelName"]);
                Assert.Equal("res.ckt", data["Implementation"]["ModelFilename"]);
                Assert.Equal("Resistance", data["Parameter0"]["Name"]);
                Assert.Equal("1k", data["Parameter0"]["Value"]);
            }
        }

        /// <summary>
        /// Each case makes the field read-only for one reason alone. With the option on but the
        /// file under the vault cache base path, it is read-only as a released copy. With the
        /// option off and the file in the plain temporary folder, the option decides.
        /// </summary>
        [Theory]
        [InlineData(true, true)]
        [InlineData(false, false)]
        public void Description_ReleasedCopyOrOptionOff_IsReadOnlyAndNotSaved(bool optionOn, bool inVaultCache)
        {
            SetOption(optionOn);
            // A null parent makes TestFolder use the system temporary folder.
            using(TestFolder folder = new TestFolder(inVaultCache ? EDP.Utils.GetEDMS_VaultFileCache().GetCacheBasePath() : null))
            {
                string filePath = folder.Write("Resistor.SimModel", ResistorModel);
                SimModelSimplePreviewModel model = new SimModelSimplePreviewModel();
                model.UpdateView(filePath);
                Assert.True(model.IsDescriptionReadOnly);

                model.Description = "New text";

                // Comparing every line shows that nothing was written, not even a reformatted copy
                // of the same values.
                Assert.Equal(ResistorModel, File.ReadAllLines(filePath));
            }
        }

        [Fact]
        public void LoadingAndClearing_NeverWriteTheFile()
        {
            SetOption(true);
            using(TestFolder folder = new TestFolder())
            {
                string filePath = folder.Write("Resistor.SimModel", ResistorModel);
                SimModelSimplePreviewModel model = new SimModelSimplePreviewModel();

                model.UpdateView(filePath);
                // Loads the same file twice, so reloading is also checked not to write back.
                model.UpdateView(filePath);
                model.ClearView();

                Assert.Equal(ResistorModel, File.ReadAllLines(filePath));
            }
        }
    }
}
