/*
 * Holds the state and tree bookkeeping shared by every asset folder: name, display path, disk
 * path, owning store, parent link and child list. Constructing a folder with a parent registers it
 * in that parent's child list. Disposing a folder unlinks it from its parent and disposes its
 * whole subtree, so each parent owns its children. Subclasses supply the query cycle:
 * PrepareContent, then QueryAsset until it returns null, with ResetQuery to start over.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;

#pragma warning disable 3016 
#pragma warning disable 1591

namespace CalviNix
{
    //AssetFolderBase
    //19/08/2022
    internal abstract class AssetFolderBase : IAssetFolderMutable
    {
        /// <summary>
        /// Filled by each child's constructor and by AddAssetFolder; set to null after dispose.
        /// </summary>
        protected List<IAssetFolderMutable> _subFolders;
        protected AssetFolderType _folderType;
        /// <summary>
        /// Starts at the constructor's value; subclasses may add to it in PrepareContent.
        /// </summary>
        protected long _contentCount;
        protected string _folderName;
        /// <summary>
        /// A display path built from the store name and folder names, not a disk path.
        /// </summary>
        protected string _fullFolderPath;
        protected string _folderDiskPath;
        protected IAssetStore _ownerStore;
        protected IAssetFolderMutable _parentFolder;

        //Query all asset units for this asset
        //08/19/2022
        public abstract long QueryTotalAssetUnits();

        //Query next asset 
        //08/24/2022
        public abstract IAssetQueryResult QueryAsset();
        
        //Reset current query 
        //08/24/2022
        public abstract void ResetQuery();
        

        //Prepare content
        //08/25/2022
        public abstract void PrepareContent();


        public AssetFolderBase(int contentCount, string folderName, string folderDiskPath, IAssetStore ownerStore, AssetFolderBase parentFolder)
        {
            _contentCount = contentCount;
            _folderDiskPath = folderDiskPath;
            _ownerStore = ownerStore;
            _parentFolder = parentFolder;
            _folderType = AssetFolderType.kAssetFolderTypeAssets;
            // Without a name, the last part of the disk path minus its extension is used, so
            // "C:\Mail\Inbox.mbox" gives "Inbox". A null disk path gives a null name.
            if (folderName == null)
            {
                _folderName = Path.GetFileNameWithoutExtension(folderDiskPath);
            }
            else
            {
                _folderName = folderName;
            }
            _subFolders = new List<IAssetFolderMutable>();

            // A root needs a non-null ownerStore here. Example: store "S" and folder "Inbox" give
            // "S\Inbox", and a child "Sub" then gives "S\Inbox\Sub". A root with a null name gives
            // just "S".
            if (parentFolder == null)
            {
                _fullFolderPath = ownerStore.StoreName + ((_folderName != null) ? ("\\" + _folderName) : "");
            }
            else
            {
                // Computed once here; AddAssetFolder does not recompute it.
                _fullFolderPath = parentFolder.FullFolderPath + "\\" + _folderName;
            }

            //06/04/2021 - par folder
            if (parentFolder != null)
            {
                // This registration keeps folders that callers create and discard alive, and lets
                // them be disposed along with their parent.
                parentFolder._subFolders.Add(this);
            }


        }


        //Dispose everything
        private void DisposeAll()
        {
            // Unlinks from the parent first. The cast requires the parent to be an
            // AssetFolderBase.
            if (_parentFolder != null)
            {
                AssetFolderBase fd = (AssetFolderBase)_parentFolder;
                fd._subFolders.Remove(this);
            }
            _parentFolder = null;
            _folderDiskPath = null;
            _folderName = null;
            _fullFolderPath = null;
            _ownerStore = null;

            //dispose
            if (_subFolders != null)
            {
                // Iterates a snapshot because each child's Dispose removes the child from this
                // folder's _subFolders. Looping over the live list would throw on modification.
                foreach (AssetFolderBase i in GetSubFolders())
                {
                    i.Dispose();
                }

                // With _parentFolder and _subFolders both null, a second Dispose does nothing.
                _subFolders.Clear();
                _subFolders = null;
            }
        }


        #region Accessors

        public virtual CalviNix.AssetFolderType FolderType
        {
            get {return _folderType;}
        }

        public virtual long ContentCount
        {
            get { return _contentCount; }
        }

        public virtual string FolderName
        {
            get { return _folderName; }
        }

        public virtual string FullFolderPath
        {
            get { return _fullFolderPath; }
        }

        public virtual string FolderDiskPath
        {
            get { return _folderDiskPath; }
        }

        public virtual IAssetFolder ParentFolder
        {
            get { return _parentFolder; }
        }

        public virtual IAssetStore OwnerStore
        {
            get { return _ownerStore; }
        }
        #endregion


        #region Functions

        //Get an collecion of sub folders
        //19/08/2022
        public virtual ReadOnlyCollection<IAssetFolder> GetSubFolders()
        {
            // A copy, so later changes to the children do not show in the returned collection.
            List<IAssetFolder> list = new List<IAssetFolder>();
            foreach (IAssetFolderMutable s in _subFolders)
            {
                list.Add(s);
            }

            return new ReadOnlyCollection<IAssetFolder>(list);
        }


        //Get an collecion of sub folders
        //19/08/2022
        public virtual ReadOnlyCollection<IAssetFolderMutable> GetSubFoldersMutable()
        {            
            // Wraps the live list without copying, so later adds and removes show through.
            return new ReadOnlyCollection<IAssetFolderMutable>(_subFolders);
        }


        //Create folder
        //19/08/2022
        public virtual IAssetFolderMutable CreateAssetFolder(string folderName, AssetFolderType folderType)
        {
            // Creation is not done at this level: null is returned for every name and type.
            return null;
        }


        //Delete a folder
        //19/08/2022
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool DeleteAssetFolder(IAssetFolderMutable folderToDelete)
        {
            bool b = false;
            // The cast throws for folders that are not AssetFolderBase. Removal only unlinks: the
            // folder is not disposed and keeps its own parent link.
            AssetFolderBase folder = (AssetFolderBase)folderToDelete;
            if (_subFolders.Contains(folder))
            {
                _subFolders.Remove(folder);
                b = true;
            }            
            return b;
        }


        //Copy assets from specified folder - nothing is copied here, completion is reported
        //19/08/2022
        public virtual CopyResult CopyAssets(IAssetFolder sourceFolder, IProgressPresenter progressPresenter, ILogger logReport, ICancelable cancelable)
        {            
            return new CopyResult(0, 0, OperationResultCode.Completed);

        }

        //Add folder 
        //19/08/2022
        [return: MarshalAs(UnmanagedType.U1)]
        public bool AddAssetFolder(AssetFolderBase folderToAdd)
        {
            bool bRet = false;

            //only folders of the same store are accepted
            if (folderToAdd.OwnerStore == this.OwnerStore)
            {
                folderToAdd._parentFolder = this;
                _subFolders.Add(folderToAdd);
                bRet = true;
            }
            
            return bRet;

        }


        //Removes a folder from from internal collection
        //Does not delete or dispose the folder
        //19/08/2022
        [return: MarshalAs(UnmanagedType.U1)]
        public bool RemoveAssetFolder(AssetFolderBase folderToRemove)
        {
            bool bRet = false;
            // Returns false when the folder is not a child. Nothing is disposed either way.
            if (_subFolders.Contains(folderToRemove))
            {
                _subFolders.Remove(folderToRemove);
                bRet = true;
            }
            return bRet;
        }
        #endregion

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="bDisposing">True if being disposed, else finalizing</param>
        virtual protected void Dispose([MarshalAs(UnmanagedType.U1)] bool bDisposing)
        {
            if (bDisposing)
            {
                // Only explicit disposal unlinks and tears down the tree; the finalizer path
                // touches nothing.
                DisposeAll();               
            }
            else
            {
                //Nothing;
            }
        }

        /// <summary>
        /// Dispose this object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Suppressed after cleanup, so the object is not queued for finalization.
            GC.SuppressFinalize(this);
        }



    }//class 


}
