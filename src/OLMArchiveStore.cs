/*
 * Opens an OLM archive through native calls, reads its entry tree and mirrors it as asset folders.
 * The mirror has a root, one folder for each child of the Accounts entry and one for Local, and
 * each of these gets email, contacts and calendar folders beneath it. The store owns the native
 * file proxy and the root entry. On dispose these are freed first, and then the base disposes the
 * folder tree, whose folders hold raw pointers into that entry tree.
 */
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace CalviNix
{
    //OLMArchiveStore
    //19/08/2022
    internal class OLMArchiveStore : AssetStoreBase
    {
        unsafe private OLMArchiveEntry* _rootOLMArchiveEntryP;
        unsafe private OLMFileProxy* _olmFileProxyP;
        /// <summary>
        /// Null before OpenStore succeeds and after dispose.
        /// </summary>
        unsafe internal OLMFileProxy* GetOLMFileProxy()
        {
            return this._olmFileProxyP;
        }
        public OLMArchiveStore(string olmFilePath, string storeName) : base(olmFilePath, storeName)
        {
        }



        //Dispose everything
        //08/19/2022
        unsafe private void DisposeAll()
        {
            //delete the archive
            if (_rootOLMArchiveEntryP != null)
            {
                // Releases the entry tree and then deletes the root entry. Nulling the pointer
                // makes a repeated DisposeAll skip this block.
                NativeModule.olm_archive_free(_rootOLMArchiveEntryP);
                NativeModule.delete(_rootOLMArchiveEntryP);
                _rootOLMArchiveEntryP = null;
            }

            //delete the file
            if (_olmFileProxyP != null)
            {
                // The file is closed only after the entry tree read from it has been freed.
                NativeModule.olm_close_assets_file(_olmFileProxyP);
                NativeModule.delete(_olmFileProxyP);
                _olmFileProxyP = null;
            }
        }



        //Add the mail, contacts and calendar folders of an account or of Local
        //12/14/2026
        unsafe private void PopulateOLMFolders(OLMArchiveEntry* containerEntryP, OLMAssetFolder parentFolder, IProgressPresenter progressPresenter, ICancelable cancelable)
        {
            // Shows the folder's display path, for example "OLM-C:\a.olm\Local".
            progressPresenter.CurrentProgressLabel = parentFolder.FullFolderPath;

            int count = NativeModule.olm_entry_child_count(containerEntryP);
            for (int a = 0; a < count; a++)
            {
                // Cancellation is checked before each child. Folders built so far stay in the
                // tree.
                if (cancelable.Cancel())
                    break;

                OLMArchiveEntry* entryP = NativeModule.olm_entry_child(containerEntryP, a);
                string entryName = NativeModule.olm_entry_name(entryP);
                // An exact, case-sensitive match. Entries are tested for this name first, then for
                // Contacts.xml, then for Calendar.xml, so an entry holding both XML files becomes
                // only a contacts folder, and entries matching none are skipped.
                if (entryName == "com.microsoft.__Messages")
                {
                    //one email folder for each mail folder, its subfolders prepared with it
                    int mailCount = NativeModule.olm_entry_child_count(entryP);
                    // This inner loop does not check for cancellation.
                    for (int b = 0; b < mailCount; b++)
                    {
                        OLMArchiveEntry* mailEntryP = NativeModule.olm_entry_child(entryP, b);
                        // The base constructor registers the folder under parentFolder.
                        // PrepareContent then runs at once, which prepares its subfolders with it.
                        OLMEmailFolder emailFolder = new OLMEmailFolder(mailEntryP, this, parentFolder, NativeModule.olm_entry_name(mailEntryP), 0, AssetFolderType.kAssetFolderTypeEmail);
                        emailFolder.PrepareContent();
                    }
                }
                else if (NativeModule.olm_entry_has_file(entryP, "Contacts.xml"))
                {
                    // The new object is not kept here: its registration in the parent's child list
                    // keeps it and gets it disposed with the tree. No PrepareContent is run for
                    // contacts or calendar folders.
                    new OLMContactsFolder(entryP, this, parentFolder, entryName, 0, AssetFolderType.kAssetFolderTypeContacts);
                }
                else if (NativeModule.olm_entry_has_file(entryP, "Calendar.xml"))
                {
                    new OLMCalendarFolder(entryP, this, parentFolder, entryName, 0, AssetFolderType.kAssetFolderTypeCalendar);
                }
            }
        }



        //Open the archive: a root folder, under it a folder for each account and one for Local
        //12/14/2026
        public override unsafe OperationResultCode OpenStore(IProgressPresenter progressPresenter, ICancelable cancelable, [MarshalAs(UnmanagedType.U1)] bool create, ILogger logger)
        {
            // On failure the error is logged and Failed is returned, with the root folder still
            // null.
            _olmFileProxyP = NativeModule.olm_open_assets_file(_storeRootDiskPath);
            if (_olmFileProxyP == null)
            {
                logger.WriteLog("Following path is not a valid OLM archive:\r\n" + _storeRootDiskPath, true, false);
                return OperationResultCode.Failed;
            }

            _rootOLMArchiveEntryP = NativeModule.olm_archive_read(_olmFileProxyP);

            //SAVE STORE ROOT FOLDER
            OLMAssetFolder rootFolder = new OLMAssetFolder(_rootOLMArchiveEntryP, this, null, null, 0, AssetFolderType.kAssetFolderTypeAssets);
            _storeRootAssetFolder = rootFolder;

            OLMArchiveEntry* accountsP = NativeModule.olm_entry_find_child(_rootOLMArchiveEntryP, "Accounts");
            // A missing Accounts entry gives zero accounts rather than a failure.
            int accountCount = (accountsP != null) ? NativeModule.olm_entry_child_count(accountsP) : 0;
            for (int a = 0; a < accountCount; a++)
            {
                if (cancelable.Cancel())
                    break;

                OLMArchiveEntry* accountP = NativeModule.olm_entry_child(accountsP, a);
                OLMAssetFolder accountFolder = new OLMAssetFolder(accountP, this, rootFolder, NativeModule.olm_entry_name(accountP), 0, AssetFolderType.kAssetFolderTypeAssets);
                PopulateOLMFolders(accountP, accountFolder, progressPresenter, cancelable);
            }

            OLMArchiveEntry* localP = NativeModule.olm_entry_find_child(_rootOLMArchiveEntryP, "Local");
            // Local is skipped if it is absent or cancellation was already requested.
            if (localP != null && !cancelable.Cancel())
            {
                OLMAssetFolder localFolder = new OLMAssetFolder(localP, this, rootFolder, "Local", 0, AssetFolderType.kAssetFolderTypeAssets);
                PopulateOLMFolders(localP, localFolder, progressPresenter, cancelable);
            }

            // Cancellation is checked again at the end. A request made during any step gives
            // Canceled, and the folders built up to that point remain under the root.
            return cancelable.Cancel() ? OperationResultCode.Canceled : OperationResultCode.Completed;
        }



        //Get the default folder of the specified type.
        //0819/2022
        public override IAssetFolder GetDefaultFolder(AssetFolderType folderType)
        {
            // Returns null for every folder type.
            return null;
        }



        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="bDisposing">True if being disposed, else finalizing</param>
        [HandleProcessCorruptedStateExceptions]
        override protected void Dispose([MarshalAs(UnmanagedType.U1)] bool bDisposing)
        {
            if (bDisposing)
            {
                try
                {
                    // Frees the native archive before the base disposes the root folder tree.
                    DisposeAll();                    
                }
                finally
                {
                    //release base class
                    base.Dispose(true);
                }
            }
            else
            {
                //call base cleanup
                base.Dispose(false);
            }
        }

    }//class OLMArchiveStore
}
