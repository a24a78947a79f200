/*
 * Holds a store's disk path, display name and root folder, and tears down the root folder's tree
 * on dispose. Subclasses open the store in OpenStore and set _storeRootAssetFolder, and disposing
 * that root disposes every folder registered under it.
 */
using System;
using System.Runtime.InteropServices;

#pragma warning disable 3016 
#pragma warning disable 1591

namespace CalviNix
{
    //AssetStoreBase
    //19/08/2022
    internal abstract class AssetStoreBase : IAssetStore
    {
        /// <summary>
        /// Null until a subclass's OpenStore sets it.
        /// </summary>
        protected AssetFolderBase _storeRootAssetFolder;
        protected string _storeRootDiskPath;
        protected string _storeName;

        //Open a store defined by a root folder path
        //20/08/2022
        public abstract OperationResultCode OpenStore(IProgressPresenter progressPresenter, ICancelable cancelable, [MarshalAs(UnmanagedType.U1)] bool create, ILogger logger);

        //Get default folder
        //22/08/2022
        public abstract IAssetFolder GetDefaultFolder(AssetFolderType folderType);


        public AssetStoreBase(string rootDiskFolder, string storeName)
        {
            _storeRootDiskPath = rootDiskFolder;
            // The name carries the disk path: "OLM" with "C:\a.olm" gives "OLM-C:\a.olm". Root
            // folders start their full paths with this name.
            _storeName = storeName + "-" + rootDiskFolder;
        }


        //Dispose 
        //08/18/2022
        private void DisposeAll()
        {
            if (_storeRootAssetFolder != null)
            {
                // Disposing the root cascades through AssetFolderBase to every subfolder in its
                // tree.
                _storeRootAssetFolder.Dispose();
                _storeRootAssetFolder = null;
            }

            _storeRootDiskPath = null;
            _storeName = null;
        }


        #region Accessors


        public virtual string StoreName
        {
            get { return _storeName; }
        }

        public virtual string StoreDiskPath
        {
            get { return _storeRootDiskPath; }
        }


        #endregion


        /// <summary>
        /// Null before OpenStore has set a root and after dispose.
        /// </summary>
        public virtual IAssetFolder GetStoreRootFolder()
        {
            return _storeRootAssetFolder;
        }


        //Log a folder that the walk of the store could not read
        //12/14/2026
        protected void LogUnreadFolder(ILogger logger, string folderDiskPath, Exception e)
        {
            // Puts a fixed header, the path and the exception message on separate lines.
            logger.WriteLog("Following folder could not be read:\r\n" + folderDiskPath + "\r\n" + e.Message, true, false);
        }


        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="bDisposing">True if being disposed, else finalizing</param>
        virtual protected void Dispose([MarshalAs(UnmanagedType.U1)] bool bDisposing)
        {
            if (bDisposing)
            {
                // Only explicit disposal releases the tree; the finalizer path does nothing.
                DisposeAll();                
            }
            else
            {
                //Nothing
            }
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }


    }//class AssetStoreBase
}
