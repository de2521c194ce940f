// Stand-in for the host client's API: the client, its options, documents, message router and vault file cache.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using IniParser;
using IniParser.Model;
using SCH;

namespace DXP
{
    public interface IClient
    {
        IServerView GetCurrentView();
    }

    public interface IServerView
    {
    }

    public interface IClientAPI
    {
        string SpecialFolder_AltiumSystem();
    }

    public interface IInternalOptions
    {
        bool OptionExists(string name);

        bool ReadBoolean(string name);

        void WriteBoolean(string name, bool value);
    }

    public interface IServerDocument
    {
        string GetFileName();
    }

    public interface IExternalFormHolder
    {
        int GetParentWindow();
    }

    public interface IExternalForm
    {
        void SetParentWindow(object argParentWindow);

        void ParentWindowCreated();

        void ParentWindowDestroyed();

        void GetBounds(ref int left, ref int top, ref int width, ref int height);

        string GetCaption();

        uint GetHandle();

        void Show();

        void Hide();

        void SetBounds(int argLeft, int argTop, int argWidth, int argHeight);

        void SetFocus();

        void FocusFirstTabStop();
    }

    public interface IEDesignData_PreviewFrame
    {
        void SetState_PreviewForReleasedFile(object argVault, string argDItemRevisionGUID, string argFilePath, int argFileType);

        void SetState_Preview(string argFilePath, string argModelName);
    }

    public interface IEDMS_Vault
    {
    }

    public enum TULB_ReleasedFileType
    {
    }

    public abstract class SupportService
    {
        protected virtual bool SupportsServiceImpl(string serviceName)
        {
            return false;
        }
    }

    public static class GlobalVars
    {
        public static IClient Client { get; set; } = new Client();
    }

    public static class IClientHelper
    {
        public static IClientAPI GetClientAPI(IClient client)
        {
            return (Client)client;
        }

        public static IInternalOptions GetInternalOptions(IClient client)
        {
            return (Client)client;
        }

        public static IServerDocument OpenNewDocument(IClient client, string kind, string fileName, string caption, bool hidden)
        {
            return ((Client)client).OpenDocument(kind, fileName);
        }
    }

    public static class Utils
    {
        public static IntPtr ToIntPtr(int handle)
        {
            return new IntPtr(handle);
        }

        /// <summary>
        /// Handles "WorkspaceManager:SaveObject" alone: each open document named as Document1,
        /// Document2, … in the Name=Value pairs of the parameters is saved.
        /// </summary>
        public static void MessageRouterSendCommandToModule(string process, string parameters, IServerView view)
        {
            if(process != "WorkspaceManager:SaveObject")
            {
                return;
            }

            Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach(string pair in parameters.Split('|'))
            {
                int separator = pair.IndexOf('=');
                if(separator > 0)
                {
                    values[pair.Substring(0, separator)] = pair.Substring(separator + 1);
                }
            }

            string fileName;
            for(int i = 1; values.TryGetValue("Document" + i, out fileName); ++i)
            {
                ((Client)GlobalVars.Client).SaveDocument(fileName);
            }
        }
    }

    /// <summary>
    /// The client itself: its system folder, its internal options kept in memory, and its open documents.
    /// </summary>
    internal sealed class Client : IClient, IClientAPI, IInternalOptions
    {
        private readonly Dictionary<string, bool> options = new Dictionary<string, bool>();
        private readonly Dictionary<string, ServerDocument> documents = new Dictionary<string, ServerDocument>(StringComparer.OrdinalIgnoreCase);

        public IServerView GetCurrentView()
        {
            return null;
        }

        public string SpecialFolder_AltiumSystem()
        {
            return Path.GetDirectoryName(typeof(Client).Assembly.Location);
        }

        public bool OptionExists(string name)
        {
            return options.ContainsKey(name);
        }

        public bool ReadBoolean(string name)
        {
            bool value;
            return options.TryGetValue(name, out value) && value;
        }

        public void WriteBoolean(string name, bool value)
        {
            options[name] = value;
        }

        public IServerDocument OpenDocument(string kind, string fileName)
        {
            ServerDocument document;
            if(!documents.TryGetValue(fileName, out document))
            {
                document = kind == "SimModel" ? new SimModelDocument(fileName) : new ServerDocument(fileName);
                documents.Add(fileName, document);
            }
            return document;
        }

        public void SaveDocument(string fileName)
        {
            ServerDocument document;
            if(documents.TryGetValue(fileName, out document))
            {
                document.Save();
            }
        }
    }

    internal class ServerDocument : IServerDocument
    {
        private readonly string fileName;

        public ServerDocument(string fileName)
        {
            this.fileName = fileName;
        }

        public string GetFileName()
        {
            return fileName;
        }

        public virtual void Save()
        {
        }
    }

    /// <summary>
    /// A simulation model settings document: it keeps the description that was set, and saving
    /// writes it into the file's [Implementation] section, leaving the rest as it was.
    /// </summary>
    internal sealed class SimModelDocument : ServerDocument, ISimModelImplementationDocument, ISimModelFile
    {
        private string description;

        public SimModelDocument(string fileName) : base(fileName)
        {
        }

        public ISimModelFile GetSimModelFile()
        {
            return this;
        }

        public void SetDescription(string description)
        {
            this.description = description;
        }

        public override void Save()
        {
            if(description == null)
            {
                return;
            }

            FileIniDataParser parser = new FileIniDataParser();
            parser.Parser.Configuration.AssigmentSpacer = string.Empty;
            IniData data = parser.ReadFile(GetFileName());
            data.Sections.AddSection("Implementation");
            data["Implementation"]["Description"] = description;
            parser.WriteFile(GetFileName(), data, new UTF8Encoding(false));
        }
    }
}

namespace SCH
{
    public interface IModelEditorSelectionManager
    {
    }

    public interface IModelEditorSelectionManagerController
    {
        void SetManager(object argManager);

        void ResetManager();
    }

    public interface ISimModelImplementationDocument
    {
        ISimModelFile GetSimModelFile();
    }

    public interface ISimModelFile
    {
        void SetDescription(string description);
    }
}

namespace EDP
{
    public interface IEDMS_VaultFileCache
    {
        string GetCacheBasePath();
    }

    public static class Utils
    {
        public static IEDMS_VaultFileCache GetEDMS_VaultFileCache()
        {
            return new VaultFileCache();
        }

        /// <summary>
        /// Local copies of released files are kept in the folder VaultCache under the system's temporary folder.
        /// </summary>
        private sealed class VaultFileCache : IEDMS_VaultFileCache
        {
            public string GetCacheBasePath()
            {
                return Path.Combine(Path.GetTempPath(), "VaultCache");
            }
        }
    }
}
