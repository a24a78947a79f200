/*
 * Builds a zip archive with a .olm extension in a temporary directory and opens it as an OLM
 * store. The checks cover how entry paths map to a folder tree of accounts and Local. The open
 * store keeps the archive locked until it is disposed, and a file that is missing or not a zip
 * fails with one log line each.
 */
using System.IO;
using System.IO.Compression;
using CalviNix;
using Xunit;

namespace CTPEngine.Tests
{
    public class OLMStoreTests
    {
        readonly Caller caller = new Caller();

        [Fact]
        public void ArchiveShowsAccountsAndLocalWithTheirFolders()
        {
            string path = Path.Combine(Tree.NewDirectory(), "a.olm");
            using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                // Only file entries are written, no directory entries, and the asserted tree is
                // built from these names; every entry holds the same short text.
                foreach (string name in new[] {
                    "Accounts/alice@example.com/com.microsoft.__Messages/Inbox/message_00000.xml",
                    "Accounts/alice@example.com/com.microsoft.__Messages/Inbox/Projects/message_00001.xml",
                    "Accounts/alice@example.com/com.microsoft.__Messages/Inbox/com.microsoft.__Attachments/a.pdf",
                    "Accounts/alice@example.com/com.microsoft.__Messages/Sent Items/message_00002.xml",
                    "Local/Address Book/Contacts.xml",
                    "Local/Calendar/Calendar.xml" })
                {
                    using (StreamWriter writer = new StreamWriter(zip.CreateEntry(name).Open()))
                        writer.Write("<xml/>");
                }
            }

            IAssetStore store = caller.Open(StoreType.kOLMArchiveStore, path);
            // The com.microsoft.__Messages level is skipped, the attachments directory gives no
            // folder, and the Local folders take the Contacts and Calendar types.
            Assert.Equal(new[] {
                " kAssetFolderTypeAssets",
                "  alice@example.com kAssetFolderTypeAssets", "    Inbox kAssetFolderTypeEmail", "      Projects kAssetFolderTypeEmail", "    Sent Items kAssetFolderTypeEmail",
                "  Local kAssetFolderTypeAssets", "    Address Book kAssetFolderTypeContacts", "    Calendar kAssetFolderTypeCalendar" }, Tree.Lines(store.GetStoreRootFolder()));

            // The opened store holds the archive until it is disposed.
            Assert.Throws<IOException>(() => File.Open(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose());
            // Disposing the store releases the archive, so the exclusive open on the next line now
            // succeeds.
            store.Dispose();
            File.Open(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
        }

        [Fact]
        public void MissingFileAndNonZipFileFail()
        {
            string root = Tree.NewDirectory();
            Tree.Write(root, "bad.olm", "not a zip archive");
            // A file that is not a zip and a missing file both fail, and each failure adds one log
            // line.
            caller.Open(StoreType.kOLMArchiveStore, Path.Combine(root, "bad.olm"), OperationResultCode.Failed);
            caller.Open(StoreType.kOLMArchiveStore, Path.Combine(root, "missing.olm"), OperationResultCode.Failed);
            Assert.Equal(2, caller.Log.Count);
        }
    }
}
