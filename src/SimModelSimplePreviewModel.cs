/*
 * Builds the view model for a WPF preview of a simulation model read from an INI-formatted file.
 * UpdateView fills it: ClearModelDetails resets every field, then PopulateModelDetails reads the
 * Implementation section for description, model name and model file path. It also asks a native
 * export for a text preview of that model file and collects the Parameter0, Parameter1… sections
 * into ParametersList. Editing Description writes it back through the client's document API and
 * saves, but only when an option flag is on and the file lies outside the vault file cache.
 * SwitchTabCommand and SetParameters toggle between details and parameters.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Input;
using DXP;
using Plugins.RevisionAspects.Previews.Wpf.Properties;
using VaultExplorer.Common.RevisionAspects.Classes;
using VaultExplorer.Common.Wpf.ViewModels;
using VaultExplorer.Common.Utils;
using VaultExplorer.Common.Managers;
using SCH;
using System.Windows.Forms;
using System.Linq;
using System.IO;
using Altium.Controls.Wpf;

namespace Plugins.RevisionAspects.Previews.Wpf
{
    public class SimModelSimplePreviewModel : RevisionAspectViewModelBase, IWpfPreview
    {
        #region Fields

        /// <summary>
        /// Resolved once per process from a content type identifier; SimModelFilter prefixes it
        /// with '*' for directory searches, so an extension '.x' becomes the pattern '*.x'.
        /// </summary>
        private static readonly string SimModelExtension = ExternalDropHelper.GetDocExtByContentTypeGUID("CB8A2ED6-E317-11DF-B822-12313F0024A2");
        private static readonly string SimModelFilter = "*" + SimModelExtension;

        /// <summary>
        /// Parameter names left out of ParametersList, compared case-insensitively, so a section
        /// with Name=spice prefix is skipped.
        /// </summary>
        private static readonly string[] IgnoredParameters =
        {
            "Kind",
            "SubKind",
            "Netlist",
            "Spice Prefix",
            "Excluded Parts",
            "Syntax",
            "SimulationCacheLocation",
            "Source"
        };

        /// <summary>
        /// When null, GetModelFileText returns null and the preview text falls back to a resource
        /// message.
        /// </summary>
        private GetModelFileTextDelegate getModelFileTextMethod;

        private string description;
        private string modelFilename;
        private string modelName;
        private string modelPreview;
        private string fileContent;
        private bool isNewSimModelDialogEnabled;
        private bool suppressDescription;
        private string documentPath;
        #endregion

        #region Method

        private string GetModelFileText(string fileName)
        {
            if(getModelFileTextMethod == null)
            {
                return null;
            }

            getModelFileTextMethod.Invoke(fileName,
                                          out var text);
            return text;
        }

        public ObservableItemsCollection<AspectParameter> ParametersList { get; } = new ObservableItemsCollection<AspectParameter>();

        #endregion

        #region Constructors

        public SimModelSimplePreviewModel()
        {
            // The command flips AreParametersVisible, which also refreshes ActiveTabLabel; the
            // native export and the option flag are loaded once per instance.
            SwitchTabCommand = new SimpleCommand(() =>
            {
                AreParametersVisible = !AreParametersVisible;
            });
            InitImportFunction();
            InitOptionFlag();
        }

        private void InitImportFunction()
        {
            // The native entry point is looked up in a library in the client's system folder and
            // wrapped as a delegate with the BStr marshalling declared below.
            IntPtr libraryHandle = WindowsAPI.LoadLibrary(System.IO.Path.Combine(IClientHelper.GetClientAPI(GlobalVars.Client).SpecialFolder_AltiumSystem(), "SimSupport.dll"));
            getModelFileTextMethod = (GetModelFileTextDelegate) WindowsAPI.GetFunctionAddress(libraryHandle,
                                                                                             "GetModelFileText",
                                                                                             typeof(GetModelFileTextDelegate));
        }

        private void InitOptionFlag()
        {
            IInternalOptions options = IClientHelper.GetInternalOptions(GlobalVars.Client);
            // A missing option means disabled; the flag is read once, so later changes to the
            // option do not reach an existing instance.
            isNewSimModelDialogEnabled = options.OptionExists("Simulation.NewSimModelDialogForServerComponent")
                                         && options.ReadBoolean("Simulation.NewSimModelDialogForServerComponent");
        }

        #endregion

        #region Properties

        public string ModelName
        {
            get { return modelName; }
            set { this.Set(ref modelName, value); }
        }

        public string ModelFilename
        {
            get { return modelFilename; }
            // Also notifies the two properties computed from modelFilename, since they have no
            // backing fields of their own.
            set { SetAndNotifyChangedProperties(ref modelFilename, value, nameof(ModelFilename), nameof(ModelFilenameWithoutPath), nameof(ModelHasPath)); }
        }

        public string ModelFilenameWithoutPath
        {
            get
            {
                if (string.IsNullOrWhiteSpace(modelFilename))
                {
                    return string.Empty;
                }

                // For example C:\Models\sub\diode gives diode; blank input gives an empty string.
                return Path.GetFileName(modelFilename);
            }
        }

        public bool ModelHasPath
        {
            get { return !string.IsNullOrWhiteSpace(modelFilename); }
        }

        public string Description
        {
            get { return description; }
            // The setter hands OnSetDescription to SetAndRun, which is how a user edit reaches the
            // document; code that sets Description itself raises suppressDescription around the
            // call.
            set { SetAndRun(ref description, value, OnSetDescription); }
        }

        public string ModelPreview
        {
            get { return modelPreview; }
            set { this.Set(ref modelPreview, value); }
        }

        public bool ShowFileContent
        {
            get { return !string.IsNullOrWhiteSpace(FileContent); }
        }

        public string FileContent
        {
            get { return fileContent; }
            set { SetAndNotifyChangedProperties(ref fileContent, value, nameof(FileContent), nameof(ShowFileContent)); }
        }

        private bool areParametersVisible;

        public bool AreParametersVisible
        {
            get { return areParametersVisible; }
            set { SetAndNotifyChangedProperties(ref areParametersVisible, value, nameof(AreParametersVisible), nameof(ActiveTabLabel)); }
        }
        
        public string ActiveTabLabel
        {
            // Names the target of the next switch: while parameters are visible the label offers
            // the details view, otherwise the parameters view.
            get { return areParametersVisible ? Resources.Text_ViewDetails : Resources.Text_ViewParameters; }
        }

        public ICommand SwitchTabCommand { get; }
        
        private object viewContent;

        public object ViewContent
        {
            get { return viewContent; }
            set { this.Set(ref viewContent, value); }
        }

        private bool isDescriptionReadOnly;

        public bool IsDescriptionReadOnly
        {
            get { return isDescriptionReadOnly; }
            set { this.Set(ref isDescriptionReadOnly, value); }
        }

        #endregion

        # region IPreview implementation

        #region Properties

        public PreviewType Type
        {
            get { return PreviewType.License; }
        }

        #endregion

        #region Public Methods

        public VaultExplorer.Common.Interfaces.IView GetView()
        {
            return this;
        }

        public void UpdateView(string modelPath, string componentName = "")
        {
            // A path that does not exist leaves the current details untouched, including those of
            // an earlier model.
            if(!File.Exists(modelPath))
            {
                return;    
            }

            PopulateModelDetails(modelPath);
        }

        public System.Windows.Forms.UserControl GetControl()
        {
            return null;
        }

        public void ClearView()
        {
            ClearModelDetails();
        }

        public void SetParameters(string args)
        {
            // Both checks are case-insensitive substring searches. The True test runs first and
            // returns, so a string containing both settings shows parameters, and one containing
            // neither leaves visibility unchanged.
            if(args == null)
            {
                return;
            }

            // Show parameters
            if(args.IndexOf("ShowSimParameters=True",
                            StringComparison.OrdinalIgnoreCase) >= 0)
            {
                AreParametersVisible = true;
                return;
            }

            // Hide parameters
            if(args.IndexOf("ShowSimParameters=False",
                            StringComparison.OrdinalIgnoreCase) >= 0)
            {
                AreParametersVisible = false;
            }
        }

        #endregion
        #endregion

        #region Methods

        protected string ErrorText { get; set; }

        protected virtual void ClearModelDetails()
        {
            // The suppress flag keeps the cleared Description from starting a document save;
            // ending with IsDescriptionReadOnly true means only PopulateModelDetails can make the
            // description editable again.
            suppressDescription = true;
            Description = string.Empty;
            suppressDescription = false;
            ModelName = string.Empty;
            ModelFilename = string.Empty;
            ModelPreview = string.Empty;
            FileContent = string.Empty;
            ParametersList.Clear();
            IsDescriptionReadOnly = true;
        }

        protected virtual void PopulateModelDetails(string filePath)
        {
            ClearModelDetails();
            // A file without the model extension is treated as the model's source: its text goes
            // to FileContent, and the first file Directory.GetFiles returns for the model filter
            // in the same folder is parsed instead. With no such file, only FileContent is shown.
            if(!string.Equals(Path.GetExtension(filePath),
                              SimModelExtension,
                              StringComparison.InvariantCultureIgnoreCase))
            {
                FileContent = File.ReadAllText(filePath);
                string folderPath = Path.GetDirectoryName(filePath);
                if (string.IsNullOrWhiteSpace(folderPath))
                {
                    return;
                }
                
                filePath = Directory.GetFiles(folderPath,
                                              SimModelFilter).FirstOrDefault();
                if (string.IsNullOrEmpty(filePath))
                {
                    return;
                }
            }

            IniParser.FileIniDataParser fileIniDataParser = new IniParser.FileIniDataParser();

            IniParser.Model.IniData simModelData;
            try
            {
                simModelData = fileIniDataParser.ReadFile(filePath);
                // documentPath is set only after a successful parse and emptied on failure, so
                // later description edits target the file that was parsed.
                documentPath = filePath;
            }
            catch(Exception ex)
            {
                documentPath = string.Empty;
                VaultExplorer.Common.Managers.Logger.Fatal(ex,
                                                           $"Cannot read SIM model: {filePath}");
                return;
            }

            string simModelDirectory = System.IO.Path.GetDirectoryName(filePath) ?? string.Empty;

            IniParser.Model.KeyDataCollection implementationSection = simModelData.Sections["Implementation"];
            if (implementationSection != null)
            {
                suppressDescription = true;
                Description = implementationSection.GetKeyData("Description")?.Value ?? string.Empty;
                suppressDescription = false;
                ModelName = implementationSection.GetKeyData("ModelName")?.Value ?? string.Empty;
                string parsedFilePath = implementationSection.GetKeyData("ModelFilename")?.Value ?? string.Empty;
                // A relative path is resolved against the parsed file's folder: a file in
                // C:\Models with ModelFilename=sub\diode gives C:\Models\sub\diode; absolute paths
                // are kept as they are.
                ModelFilename = FileHelper.IsPathRelative(parsedFilePath)
                                    ? System.IO.Path.Combine(simModelDirectory, parsedFilePath)
                                    : parsedFilePath;
                // Uses the resolved path; a null result from the native call, or an unbound
                // export, shows a resource message instead.
                ModelPreview = GetModelFileText(ModelFilename) ?? Resources.Message_ModelPreviewNotAvailable;
            }

            int i = 0;
            // Reads Parameter0, Parameter1 and onward until an index has no section, so with
            // sections 0, 1 and 3 only the first two are read. A section without a Name is
            // skipped, and a missing Value gives null.
            while(simModelData.Sections[$"Parameter{i}"] is IniParser.Model.KeyDataCollection simModelParams)
            {
                string parameterName = simModelParams.GetKeyData("Name")?.Value;
                if(!string.IsNullOrEmpty(parameterName)
                   && !IgnoredParameters.Contains(parameterName,
                                                  StringComparer.OrdinalIgnoreCase))
                {
                    string parameterValue = simModelParams.GetKeyData("Value")?.Value;
                    ParametersList.Add(new AspectParameter(parameterName, parameterValue));
                }
                ++i;
            }

            // The description is editable only when the flag is on, a cache base path is known,
            // and the parsed path does not start with it, ignoring case. With a cache at C:\Cache,
            // D:\Lib\model is editable and C:\Cache\model stays read-only.
            if (isNewSimModelDialogEnabled)
            {
                string cachePath = EDP.Utils.GetEDMS_VaultFileCache()?.GetCacheBasePath();
                bool isLocalFile = !string.IsNullOrEmpty(cachePath) && !filePath.StartsWith(cachePath, StringComparison.OrdinalIgnoreCase);
                IsDescriptionReadOnly = !isLocalFile;
            }
        }

        private void OnSetDescription()
        {
            // Skips programmatic changes and read-only models. Otherwise it opens the parsed file
            // as a SimModel document, writes the new description into its model file when the
            // document has that interface, and saves.
            if (suppressDescription ||
                isDescriptionReadOnly)
            {
                return;
            }

            var document = IClientHelper.OpenNewDocument(GlobalVars.Client, "SimModel", documentPath, documentPath, true);
            var simModelImplementationDocument = document as ISimModelImplementationDocument;
            if (simModelImplementationDocument != null)
            {
                ISimModelFile simModelFile = simModelImplementationDocument.GetSimModelFile();
                simModelFile?.SetDescription(Description);
            }

            SaveDocument(document);
        }
        private void SaveDocument(IServerDocument document)
        {
            // Saving goes through a workspace command that names the document's file, sent against
            // the client's current view.
            Utils.MessageRouterSendCommandToModule("WorkspaceManager:SaveObject",
                                                   "ObjectKind=DocumentList|SaveMode=Standard|Document1=" + document.GetFileName(),
                                                   GlobalVars.Client?.GetCurrentView());
        }

        #endregion

        #region Nested Types

        /// <summary>
        /// Both strings cross the native boundary as BStr; the text comes back through the out
        /// parameter.
        /// </summary>
        private delegate void GetModelFileTextDelegate([MarshalAs(UnmanagedType.BStr)] string fileName,
                                                       [MarshalAs(UnmanagedType.BStr)] out string modelFileText);

        #endregion
    }
}
