/*
 * Checks the file-based mail stores: EML, mbox, Apple Mail archive and data folder, MSE,
 * Thunderbird. Each one is opened through StoreFactory via Caller.Open. Tree.Lines compares the
 * resulting folder tree, and Tree.Query reads each message's details, read flag and unit size. The
 * shared mbox texts One, Two and Three are concatenated into files here and reused by the MAPI
 * tests. The file ends with the cancel path, the split between the two factory calls, and
 * DiskUtilities naming.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CalviNix;
using CTPEngine;
using TorveRex;
using Xunit;

namespace CTPEngine.Tests
{
    public class MailStoreTests
    {
        /// <summary>
        /// Each text opens with a From separator line; One carries Status RO and is the only read
        /// message, Two's body has a quoted &gt;From line that must not start a new message, and
        /// Three ends without a newline.
        /// </summary>
        public const string One = "From alice@example.com Mon Dec 14 10:00:00 2026\nFrom: Alice <alice@example.com>\nSubject: One\nStatus: RO\n\nHello\n\n";
        public const string Two = "From bob@example.com Mon Dec 14 10:00:00 2026\nFrom: Bob <bob@example.com>\nSubject: Two\n\n>From quoted\n\n";
        public const string Three = "From carol@example.com Mon Dec 14 10:00:00 2026\nFrom: Carol <carol@example.com>\nSubject: Three\n\nLast line without end";

        readonly Caller caller = new Caller();

        [Fact]
        public void EmlStoreShowsFoldersWithMessagesAndDropsEmptyOnes()
        {
            string root = Tree.NewDirectory();
            // Inbox holds two messages and a subfolder with one more, while Empty holds none and
            // must not appear.
            Tree.Write(root, "Inbox/a.eml", "From: a@example.com\r\nSubject: =?UTF-8?B?SGVsbG8gV8O2cmxk?=\r\nStatus: RO\r\n\r\nBody\r\n");
            Tree.Write(root, "Inbox/b.eml", "From: b@example.com\r\nSubject: Plain\r\n\r\nBody\r\n");
            Tree.Write(root, "Inbox/Old/c.eml", "Subject: Old\r\n\r\nBody\r\n");
            Directory.CreateDirectory(Path.Combine(root, "Empty"));

            IAssetStore store = caller.Open(StoreType.kEMLStore, root);
            string main = Path.GetFileName(root);
            // The root has an empty name and holds a folder named after the directory; Lines sorts
            // by name, and Empty is dropped.
            Assert.Equal(new[] { " kAssetFolderTypeEmail", "  " + main + " kAssetFolderTypeEmail", "    Inbox kAssetFolderTypeEmail", "      Old kAssetFolderTypeEmail" }, Tree.Lines(store.GetStoreRootFolder()));

            IAssetFolder inbox = Tree.Find(store, main, "Inbox");
            // ContentCount counts only Inbox's own messages, not the one in Old.
            Assert.Equal(2, inbox.ContentCount);
            // The results are sorted because query order is not asserted; each EML message counts
            // as one unit, and only the message with Status RO reads as read.
            Assert.Equal(new[] { "Hello Wörld True 1", "Plain False 1" }, Tree.Query(inbox).Select(m => m.Item1 + " " + m.Item2 + " " + m.Item3).OrderBy(s => s));
            Assert.Equal(1, Tree.Find(store, main, "Inbox", "Old").ContentCount);
            store.Dispose();
        }

        [Theory]
        [InlineData(StoreType.kEMLStore)]
        [InlineData(StoreType.kAppleMailArchiveStore)]
        public void StoreOnMissingDirectoryHasTheRootAloneAndFails(StoreType storeType)
        {
            string path = Path.Combine(Tree.NewDirectory(), "missing");
            IAssetStore store = caller.Open(storeType, path, OperationResultCode.Failed);
            // A failed open still leaves a root folder, with no subfolders and exactly one log
            // line naming the path.
            Assert.Empty(store.GetStoreRootFolder().GetSubFolders());
            Assert.Contains(path, Assert.Single(caller.Log));
        }

        [Fact]
        public void MboxFileYieldsEachMessageInOrderAndAgainAfterReset()
        {
            string path = Path.Combine(Tree.NewDirectory(), "three.mbox");
            File.WriteAllText(path, One + Two + Three);

            // Opening a single mbox file gives one folder named after the file, extension
            // included.
            IAssetFolder folder = Tree.Find(caller.Open(StoreType.kMBOXStore, path), "three.mbox");
            Assert.Equal(AssetFolderType.kAssetFolderTypeEmail, folder.FolderType);
            // The texts are ASCII, so their character lengths are byte counts; the units of the
            // three messages add up to the file's length.
            Assert.Equal(new FileInfo(path).Length, folder.QueryTotalAssetUnits());

            List<Tuple<string, bool, long>> messages = Tree.Query(folder);
            Assert.Equal(new[] { "One", "Two", "Three" }, messages.Select(m => m.Item1));
            Assert.Equal(new long[] { One.Length, Two.Length, Three.Length }, messages.Select(m => m.Item3));
            Assert.Equal(new[] { true, false, false }, messages.Select(m => m.Item2));
            // Once the messages run out, the query keeps returning null until ResetQuery starts it
            // again from the first message.
            Assert.Null(folder.QueryAsset());

            folder.ResetQuery();
            Assert.Equal(new[] { "One", "Two", "Three" }, Tree.Query(folder).Select(m => m.Item1));
        }

        [Fact]
        public void MboxDirectoryTakesMboxFilesAndSubdirectoriesOnly()
        {
            string root = Tree.NewDirectory();
            Tree.Write(root, "a.mbox", One);
            Tree.Write(root, "notes.txt", "not an mbox\n");
            Tree.Write(root, "sub/b.mbox", Two);

            IAssetStore store = caller.Open(StoreType.kMBOXStore, root);
            string main = Path.GetFileName(root);
            // Skip(1) drops the line for the opened directory; a.mbox shows as a, notes.txt is
            // ignored, and sub becomes an Assets folder holding b.
            Assert.Equal(new[] { "  a kAssetFolderTypeEmail", "  sub kAssetFolderTypeAssets", "    b kAssetFolderTypeEmail" }, Tree.Lines(Tree.Find(store, main)).Skip(1));
            Assert.Equal("Two", Tree.Query(Tree.Find(store, main, "sub", "b")).Single().Item1);
        }

        [Fact]
        public void MissingMboxFileYieldsNothing()
        {
            // A missing file still opens as Completed and gives a folder, but with zero units and
            // no messages.
            IAssetFolder folder = Tree.Find(caller.Open(StoreType.kMBOXStore, Path.Combine(Tree.NewDirectory(), "gone.mbox")), "gone.mbox");
            Assert.Equal(0, folder.QueryTotalAssetUnits());
            Assert.Null(folder.QueryAsset());
        }

        [Fact]
        public void AppleMailArchiveShowsMboxDirectoriesWithTheirSubfolders()
        {
            string root = Tree.NewDirectory();
            // A Work.mbox directory holding a file named mbox becomes the folder Work; the sibling
            // Work directory supplies its subfolders, so Sub.mbox appears under it as Sub.
            Tree.Write(root, "Work.mbox/mbox", One + Two);
            Tree.Write(root, "Work/Sub.mbox/mbox", Three);

            IAssetStore store = caller.Open(StoreType.kAppleMailArchiveStore, root);
            Assert.Equal(new[] { "One", "Two" }, Tree.Query(Tree.Find(store, "Work")).Select(m => m.Item1));
            Assert.Equal("Three", Tree.Query(Tree.Find(store, "Work", "Sub")).Single().Item1);
        }

        [Fact]
        public void MseStoreReadsTheMailDirectory()
        {
            string root = Tree.NewDirectory();
            // The store looks inside Mail, and Inbox/Inbox.mbox shows directly under the root as
            // Inbox.
            Tree.Write(root, "Mail/Inbox/Inbox.mbox", One + Three);

            IAssetStore store = caller.Open(StoreType.kMSEStore, root);
            Assert.Equal(new[] { "One", "Three" }, Tree.Query(Tree.Find(store, "Inbox")).Select(m => m.Item1));
        }

        [Theory]
        [InlineData("Mailboxes/Work.mbox/Messages/1.emlx")]
        [InlineData("V2/Mailboxes/Work.mbox/0A1B-2C3D/Data/Messages/1.emlx")]
        public void AppleMailDataFolderShowsEmlxMessages(string emlxPath)
        {
            string root = Tree.NewDirectory();
            string message = "From: a@example.com\nSubject: From emlx\n\nBody\n";
            // An emlx file starts with the message's length on its own line, then the message,
            // then a property list.
            Tree.Write(root, emlxPath, message.Length + "\n" + message + "<?xml version=\"1.0\"?>\n<plist version=\"1.0\"><dict/></plist>\n");
            // Both layouts get a V2/MailData directory; either way the folder is found as
            // Mailboxes then Work, and no other path levels show as folders.
            Directory.CreateDirectory(Path.Combine(root, "V2/MailData"));

            IAssetFolder work = Tree.Find(caller.Open(StoreType.kAppleMailDBStore, root), "Mailboxes", "Work");
            Assert.Equal(1, work.ContentCount);
            Assert.Equal("From emlx", Tree.Query(work).Single().Item1);
        }

        [Fact]
        public void AppleMailDataFolderOfNeitherKindFails()
        {
            // An empty directory matches neither layout, so the open fails with a single log line.
            caller.Open(StoreType.kAppleMailDBStore, Tree.NewDirectory(), OperationResultCode.Failed);
            Assert.Single(caller.Log);
        }

        [Fact]
        public void ThunderbirdStoreWalksAccountsAndSbdSubfolders()
        {
            string root = Tree.NewDirectory();
            // The .msf file is not a folder, Inbox.sbd holds Inbox's subfolders, and each
            // top-level directory becomes an account folder.
            Tree.Write(root, "Local Folders/Inbox", One + Two);
            Tree.Write(root, "Local Folders/Inbox.msf", "// index\n");
            Tree.Write(root, "Local Folders/Inbox.sbd/Work", Three);
            Tree.Write(root, "pop.example.com/INBOX", Two);

            IAssetStore store = caller.Open(StoreType.kTBStore, root);
            Assert.Equal(new[] {
                " kAssetFolderTypeAssets",
                "  Local Folders kAssetFolderTypeAssets", "    Inbox kAssetFolderTypeEmail", "      Work kAssetFolderTypeEmail",
                "  pop.example.com kAssetFolderTypeAssets", "    INBOX kAssetFolderTypeEmail" }, Tree.Lines(store.GetStoreRootFolder()));
            Assert.Equal(new[] { "One", "Two" }, Tree.Query(Tree.Find(store, "Local Folders", "Inbox")).Select(m => m.Item1));
            Assert.Equal("Three", Tree.Query(Tree.Find(store, "Local Folders", "Inbox", "Work")).Single().Item1);
        }

        [Fact]
        public void CancelEndsTheWalkAsCanceled()
        {
            string root = Tree.NewDirectory();
            Tree.Write(root, "Inbox/a.eml", "Subject: a\r\n\r\n");
            // Cancel is checked during the open's walk, so the open returns Canceled and leaves no
            // folders built.
            caller.CancelRequested = true;
            IAssetStore store = caller.Open(StoreType.kEMLStore, root, OperationResultCode.Canceled);
            Assert.Empty(store.GetStoreRootFolder().GetSubFolders());
        }

        [Fact]
        public void FactoryMakesEachStoreOnlyThroughItsOwnCall()
        {
            // Each factory call returns null for a store type that belongs to the other call.
            Assert.Null(StoreFactory.CreateStore(StoreType.kOrphanPSTMAPIStore, "x.pst", "T"));
            Assert.Null(StoreFactory.CreateStoreMutable(StoreType.kEMLStore, "x", "T"));
        }

        [Fact]
        public void NewFileNameCountsUpPastExistingFiles()
        {
            string root = Tree.NewDirectory();
            DiskUtilities disk = new DiskUtilities();
            // The name is tried as is first, then with (1), (2) and so on until no file of that
            // name exists, joined to the directory with a backslash.
            Assert.Equal(root + "\\a.txt", disk.DetermineNewFileName(root, "a", "txt"));
            File.WriteAllText(Path.Combine(root, "a.txt"), "");
            Assert.Equal(root + "\\a(1).txt", disk.DetermineNewFileName(root, "a", "txt"));
            File.WriteAllText(Path.Combine(root, "a(1).txt"), "");
            Assert.Equal(root + "\\a(2).txt", disk.DetermineNewFileName(root, "a", "txt"));
        }
    }
}
