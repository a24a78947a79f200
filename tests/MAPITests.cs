/*
 * Checks the orphan PST store and the conversion of email assets into MAPI messages. Each test
 * gets its own Caller and temporary directory, and runs between the constructor's MAPIInitialize
 * and the MAPIUninitialize in Dispose. PST stores are made through OpenPST, which asserts the open
 * result. The conversion tests open an EML or mbox store, log on to a MAPI session, and open or
 * create a target PST and its root folder. They then create a message for each asset and check the
 * properties that ConvertToMAPIMessage set.
 */
using System;
using System.IO;
using System.Linq;
using CalviNix;
using Xunit;

namespace CTPEngine.Tests
{
    // MAPI is one subsystem for the process, so its tests share one class and run one at a time.
    public class MAPITests : IDisposable
    {
        /// <summary>
        /// Its Log gathers every message written during one test, so the counts asserted below
        /// start from zero.
        /// </summary>
        readonly Caller caller = new Caller();
        readonly string root = Tree.NewDirectory();

        public MAPITests()
        {
            MAPISystemUtilities.MAPIInitialize();
        }

        public void Dispose()
        {
            MAPISystemUtilities.MAPIUninitialize();
        }

        /// <summary>
        /// The store is returned undisposed, so the test that asked for it owns its file handle;
        /// create is passed straight to OpenStore.
        /// </summary>
        IAssetStoreMutable OpenPST(string path, bool create, OperationResultCode expected)
        {
            IAssetStoreMutable store = StoreFactory.CreateStoreMutable(StoreType.kOrphanPSTMAPIStore, path, "PST");
            Assert.Equal(expected, store.OpenStore(caller, caller, create, caller));
            return store;
        }

        [Fact]
        public void CreatesThePSTThenOpensItAgain()
        {
            string path = Path.Combine(root, "new.pst");
            IAssetStoreMutable store = OpenPST(path, true, OperationResultCode.Completed);
            Assert.True(File.Exists(path));
            // A freshly created PST already has a root folder of the Assets type.
            Assert.Equal(AssetFolderType.kAssetFolderTypeAssets, store.GetStoreRootFolderMutable().FolderType);

            // The open store holds its file until it is disposed.
            Assert.Throws<IOException>(() => File.Open(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose());
            // Disposing releases the file, so the exclusive open on the next line succeeds where
            // the one above threw.
            store.Dispose();
            File.Open(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();

            // Reopening without create proves the file written above is a valid PST.
            OpenPST(path, false, OperationResultCode.Completed).Dispose();
        }

        [Fact]
        public void OpenFailsOnAMissingFileOrWithoutMAPI()
        {
            // Without create, a missing path fails, and the next line shows the failed open did
            // not create the file.
            OpenPST(Path.Combine(root, "missing.pst"), false, OperationResultCode.Failed);
            Assert.False(File.Exists(Path.Combine(root, "missing.pst")));

            // With MAPI torn down, even a create fails; initializing again with the true argument
            // still leaves the create failing, and the three failed opens leave three log lines in
            // all.
            MAPISystemUtilities.MAPIUninitialize();
            OpenPST(Path.Combine(root, "a.pst"), true, OperationResultCode.Failed);
            MAPISystemUtilities.MAPIInitialize(true);
            OpenPST(Path.Combine(root, "a.pst"), true, OperationResultCode.Failed);
            Assert.Equal(3, caller.Log.Count);
        }

        [Fact]
        public unsafe void MessagesConvertIntoAMAPIMessage()
        {
            // The headers cover an encoded-word subject, a sender with a display name, two
            // recipients (one named, one bare) and a Status of RO.
            Tree.Write(root, "mail/Inbox/a.eml", "From: Alice <alice@example.com>\r\nTo: Bob <bob@example.com>, carol@example.com\r\n" +
                "Subject: =?UTF-8?B?SGVsbG8gV8O2cmxk?=\r\nDate: Mon, 14 Dec 2026 10:00:00 +0100\r\nStatus: RO\r\n\r\nThe body\r\n");
            Tree.Write(root, "mail/Inbox/empty.eml", "");
            // An EML store's root holds a folder named after the opened directory, here mail, and
            // Inbox sits under it.
            IAssetFolder inbox = Tree.Find(caller.Open(StoreType.kEMLStore, Path.Combine(root, "mail")), "mail", "Inbox");

            IMAPISession* sessionP;
            IMsgStore* storeP;
            IMAPIFolder* folderP;
            Assert.Equal(MAPIGlobals.S_OK, MAPIGlobals.MAPILogonEx(&sessionP));
            Assert.Equal(MAPIGlobals.S_OK, sessionP->OpenMsgStore(Path.Combine(root, "target.pst"), true, &storeP));
            Assert.Equal(MAPIGlobals.S_OK, storeP->OpenRootFolder(&folderP));

            IAssetQueryResult result;
            while ((result = inbox.QueryAsset()) != null)
            {
                IEmailAsset email = (IEmailAsset)result.Asset;
                IMessage* messageP;
                Assert.Equal(MAPIGlobals.S_OK, folderP->CreateMessage(&messageP));
                // A null Details marks a file that held no message; conversion then returns false
                // and the property checks are skipped.
                if (email.Details == null)
                {
                    // The empty file holds no message.
                    Assert.False(email.ConvertToMAPIMessage(messageP, sessionP));
                    continue;
                }
                Assert.True(email.ConvertToMAPIMessage(messageP, sessionP));
                Assert.Equal("IPM.Note", messageP->GetProp(MAPIGlobals.PR_MESSAGE_CLASS));
                Assert.Equal("Hello Wörld", messageP->GetProp(MAPIGlobals.PR_SUBJECT));
                Assert.Equal("Alice", messageP->GetProp(MAPIGlobals.PR_SENDER_NAME));
                Assert.Equal("alice@example.com", messageP->GetProp(MAPIGlobals.PR_SENDER_EMAIL_ADDRESS));
                // Recipients are joined with a semicolon and a space, using the display name where
                // there is one and the bare address otherwise.
                Assert.Equal("Bob; carol@example.com", messageP->GetProp(MAPIGlobals.PR_DISPLAY_TO));
                // The header time is 10:00 at +0100, so the stored submit time is 09:00 UTC.
                Assert.Equal(new DateTime(2026, 12, 14, 9, 0, 0, DateTimeKind.Utc), messageP->GetProp(MAPIGlobals.PR_CLIENT_SUBMIT_TIME));
                // TrimEnd drops the line break that ends the body in the file.
                Assert.Equal("The body", ((string)messageP->GetProp(MAPIGlobals.PR_BODY)).TrimEnd());
                // Status RO is what makes the message read.
                Assert.Equal(MAPIGlobals.MSGFLAG_READ, messageP->GetProp(MAPIGlobals.PR_MESSAGE_FLAGS));
            }
        }

        [Fact]
        public unsafe void MboxMessageConvertsUnread()
        {
            string path = Path.Combine(root, "box.mbox");
            File.WriteAllText(path, MailStoreTests.Two);
            // The store's one folder is named after the mbox file, and its first message is Two.
            IAssetQueryResult result = Tree.Find(caller.Open(StoreType.kMBOXStore, path), "box.mbox").QueryAsset();

            IMAPISession* sessionP;
            IMsgStore* storeP;
            IMAPIFolder* folderP;
            IMessage* messageP;
            MAPIGlobals.MAPILogonEx(&sessionP);
            sessionP->OpenMsgStore(Path.Combine(root, "target.pst"), true, &storeP);
            storeP->OpenRootFolder(&folderP);
            folderP->CreateMessage(&messageP);
            Assert.True(((IEmailAsset)result.Asset).ConvertToMAPIMessage(messageP, sessionP));
            Assert.Equal("Two", messageP->GetProp(MAPIGlobals.PR_SUBJECT));
            // Two has no Status header, so it converts as unread, with no flags set.
            Assert.Equal(0, messageP->GetProp(MAPIGlobals.PR_MESSAGE_FLAGS));
        }
    }
}
