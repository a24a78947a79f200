using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CalviNix;
using CTPEngine;
using Xunit;

namespace CTPEngine.Tests
{
    // A library caller's own progress display, cancel flag and log, as the README's example has them.
    class Caller : IProgressPresenter, ICancelable, ILogger
    {
        public List<string> Log = new List<string>();
        public bool CancelRequested;

        public string CurrentProgressLabel { set { } }

        public bool Cancel() { return CancelRequested; }

        public void WriteLog(string message, bool isError, bool isVerbose) { Log.Add(message); }

        // Creates a store for the path and opens it.
        public IAssetStore Open(StoreType storeType, string path, OperationResultCode expected = OperationResultCode.Completed)
        {
            IAssetStore store = StoreFactory.CreateStore(storeType, path, "T");
            Assert.Equal(expected, store.OpenStore(this, this, false, this));
            return store;
        }
    }

    static class Tree
    {
        // A new empty directory.
        public static string NewDirectory()
        {
            string path = Path.Combine(Path.GetTempPath(), "ctp-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }

        public static void Write(string root, string relativePath, string text)
        {
            string path = Path.Combine(root, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
        }

        // The folder tree as lines "name type", indented by depth.
        public static List<string> Lines(IAssetFolder folder, string indent = "")
        {
            List<string> lines = new List<string> { indent + folder.FolderName + " " + folder.FolderType };
            foreach (IAssetFolder subFolder in folder.GetSubFolders().OrderBy(f => f.FolderName))
                lines.AddRange(Lines(subFolder, indent + "  "));
            return lines;
        }

        // The folder reached by names from the root.
        public static IAssetFolder Find(IAssetStore store, params string[] names)
        {
            IAssetFolder folder = store.GetStoreRootFolder();
            foreach (string name in names)
                folder = folder.GetSubFolders().Single(f => f.FolderName == name);
            return folder;
        }

        // One whole query: each message's details, read flag and units.
        public static List<Tuple<string, bool, long>> Query(IAssetFolder folder)
        {
            List<Tuple<string, bool, long>> messages = new List<Tuple<string, bool, long>>();
            IAssetQueryResult result;
            while ((result = folder.QueryAsset()) != null)
            {
                IEmailAsset email = (IEmailAsset)result.Asset;
                messages.Add(Tuple.Create(email.Details, email.IsRead, result.AssetUnitSize));
                ((IDisposable)result).Dispose();
            }
            return messages;
        }
    }
}
