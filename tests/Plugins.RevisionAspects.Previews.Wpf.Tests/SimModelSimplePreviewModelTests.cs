/*
 * Checks what SimModelSimplePreviewModel shows for a file. A .SimModel settings file fills the
 * details and the parameter list. Any other file shows its text, and details are added from a
 * settings file in the same folder. A settings file that cannot be parsed shows no details. The
 * tests also cover the tab-switch command, the ShowSimParameters option passed through
 * SetParameters, and the difference between ClearView and a file that is missing. Expected texts
 * are read from the plugin's resources through TestFolder.Text, so they follow the resources.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace Plugins.RevisionAspects.Previews.Wpf.Tests
{
    [Collection("Client")]
    public class SimModelSimplePreviewModelTests
    {
        /// <summary>
        /// Only Area and Temperature are expected in the parameter list. Kind and "spice PREFIX"
        /// are left out, and so is Parameter5, which comes after the gap where Parameter4 is
        /// absent.
        /// </summary>
        private static readonly string[] DiodeModel =
        {
            "[Implementation]",
            "Description=Small signal diode",
            "ModelName=D1N4148",
            "ModelFilename=D1N4148.mdl",
            "[Parameter0]",
            "Name=Kind",
            "Value=General",
            "[Parameter1]",
            "Name=Area",
            "Value=1",
            "[Parameter2]",
            "Name=spice PREFIX",
            "Value=D",
            "[Parameter3]",
            "Name=Temperature",
            "Value=27",
            "[Parameter5]",
            "Name=AfterGap",
            "Value=0"
        };

        [Fact]
        public void UpdateView_SimModelFile_ShowsItsDetailsAndParameters()
        {
            using(TestFolder folder = new TestFolder())
            {
                string filePath = folder.Write("Diode.SimModel", DiodeModel);
                SimModelSimplePreviewModel model = new SimModelSimplePreviewModel();
                List<string> changed = new List<string>();
                // Records the name of each PropertyChanged notification, so the test can check
                // that derived properties are announced too.
                model.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

                model.UpdateView(filePath);

                Assert.Equal("Small signal diode", model.Description);
                Assert.Equal("D1N4148", model.ModelName);
                // ModelFilename is expected to be resolved against the settings file's own folder.
                // D1N4148.mdl becomes folder.Path combined with D1N4148.mdl, while
                // ModelFilenameWithoutPath keeps only the name.
                Assert.Equal(Path.Combine(folder.Path, "D1N4148.mdl"), model.ModelFilename);
                Assert.Equal("D1N4148.mdl", model.ModelFilenameWithoutPath);
                Assert.True(model.ModelHasPath);
                Assert.Equal(TestFolder.Text("Message_ModelPreviewNotAvailable"), model.ModelPreview);
                Assert.Equal(new[] { "Area=1", "Temperature=27" },
                             model.ParametersList.Select(p => p.Key + "=" + p.Value));
                Assert.Contains("ModelFilenameWithoutPath", changed);
                Assert.Contains("ModelHasPath", changed);
                Assert.False(model.ShowFileContent);
            }
        }

        [Fact]
        public void UpdateView_OtherFile_ShowsItsTextAndTheDetailsBesideIt()
        {
            using(TestFolder folder = new TestFolder())
            {
                // File.WriteAllLines ends the single line with a newline, which is why the
                // expected FileContent below ends with Environment.NewLine.
                string modelPath = folder.Write("D1N4148.mdl", ".MODEL D1N4148 D(IS=2.52n)");
                SimModelSimplePreviewModel model = new SimModelSimplePreviewModel();

                model.UpdateView(modelPath);

                Assert.Equal(".MODEL D1N4148 D(IS=2.52n)" + System.Environment.NewLine, model.FileContent);
                Assert.True(model.ShowFileContent);
                // No settings file exists in the folder yet, so the details stay empty.
                Assert.Equal(string.Empty, model.ModelName);
                Assert.Empty(model.ParametersList);

                // Adds a settings file whose ModelFilename is the name of the model file.
                // Reloading the same path should then show the details of this file next to the
                // file's text. The two parameters are Area and Temperature.
                folder.Write("Diode.SimModel", DiodeModel);

                model.UpdateView(modelPath);

                Assert.True(model.ShowFileContent);
                Assert.Equal("D1N4148", model.ModelName);
                Assert.Equal(2, model.ParametersList.Count);
            }
        }

        [Fact]
        public void UpdateView_UnparsableSettingsFile_ShowsNoDetails()
        {
            using(TestFolder folder = new TestFolder())
            {
                // The third line has no '=', so the whole file is treated as unparsable. Even the
                // ModelName set before that line must not be shown.
                string filePath = folder.Write("Broken.SimModel", "[Implementation]", "ModelName=D1N4148", "not a key and value");
                SimModelSimplePreviewModel model = new SimModelSimplePreviewModel();

                model.UpdateView(filePath);

                Assert.Equal(string.Empty, model.ModelName);
                Assert.Equal(string.Empty, model.Description);
                Assert.Empty(model.ParametersList);
            }
        }

        [Fact]
        public void SwitchTabCommand_TogglesBetweenDetailsAndParameters()
        {
            // A new model starts on the details tab. ActiveTabLabel names the tab that the command
            // switches to, not the one shown.
            SimModelSimplePreviewModel model = new SimModelSimplePreviewModel();
            Assert.False(model.AreParametersVisible);
            Assert.Equal(TestFolder.Text("Text_ViewParameters"), model.ActiveTabLabel);

            model.SwitchTabCommand.Execute(null);

            Assert.True(model.AreParametersVisible);
            Assert.Equal(TestFolder.Text("Text_ViewDetails"), model.ActiveTabLabel);

            model.SwitchTabCommand.Execute(null);

            Assert.False(model.AreParametersVisible);
        }

        [Fact]
        public void SetParameters_ShowSimParameters_ShowsOrHidesTheParameters()
        {
            SimModelSimplePreviewModel model = new SimModelSimplePreviewModel();

            // The key and the value "TRUE" are matched regardless of case. The other pairs in the
            // string are ignored.
            model.SetParameters("Mode=Compact|showsimparameters=TRUE|Zoom=1");
            Assert.True(model.AreParametersVisible);

            // A null argument leaves the visibility as it was.
            model.SetParameters(null);
            Assert.True(model.AreParametersVisible);

            model.SetParameters("Zoom=1|ShowSimParameters=false");
            Assert.False(model.AreParametersVisible);
        }

        [Fact]
        public void ClearView_EmptiesTheDetails_WhileAMissingFileLeavesThem()
        {
            using(TestFolder folder = new TestFolder())
            {
                SimModelSimplePreviewModel model = new SimModelSimplePreviewModel();
                model.UpdateView(folder.Write("Diode.SimModel", DiodeModel));

                // A file that does not exist leaves the details of the last file loaded in place.
                model.UpdateView(Path.Combine(folder.Path, "Missing.SimModel"));

                Assert.Equal("D1N4148", model.ModelName);

                // ClearView resets the texts to empty strings rather than null, and empties the
                // list.
                model.ClearView();

                Assert.Equal(string.Empty, model.Description);
                Assert.Equal(string.Empty, model.ModelName);
                Assert.Equal(string.Empty, model.ModelFilename);
                Assert.False(model.ModelHasPath);
                Assert.Equal(string.Empty, model.ModelPreview);
                Assert.False(model.ShowFileContent);
                Assert.Empty(model.ParametersList);
            }
        }
    }
}
