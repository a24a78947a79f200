using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.ExceptionServices;

namespace CalviNix
{
	internal class EMLAssetStore : AssetStoreBase
	{
		public EMLAssetStore(string storeDiskPath, string storeName) : base(storeDiskPath, storeName)
		{
		}

		/// <summary>
		/// Adds an EML folder for every subdirectory, depth first. A folder with no content and no
		/// surviving subfolders is removed after its children are processed, so empty chains
		/// collapse bottom-up. A directory that can't be read is logged and makes the result false.
		/// </summary>
		protected bool PopulateEMLFolders(String folderDiskPath, AssetFolderBase parentFolderArg, IProgressPresenter progressPresenter, ICancelable cancelable, ILogger logger)
		{
			bool retVal = true;

			try
			{
				progressPresenter.CurrentProgressLabel = folderDiskPath;

				List<String> folderPaths = new List<String>(Directory.EnumerateDirectories(folderDiskPath));

				foreach (String folderName in folderPaths)
				{
					if(cancelable.Cancel())
						break;

					EMLAssetFolder pEMLFolder = new EMLAssetFolder(folderName, this, parentFolderArg);

					pEMLFolder.PrepareContent();

					retVal &= PopulateEMLFolders(folderName, pEMLFolder, progressPresenter, cancelable, logger);

					if(pEMLFolder.ContentCount == 0 && pEMLFolder.GetSubFolders().Count == 0)
					{
						parentFolderArg.DeleteAssetFolder(pEMLFolder);
					}
				}
			}
			catch(Exception e)
			{
				LogUnreadFolder(logger, folderDiskPath, e);
				retVal = false;
			}

			return retVal;
		}

		public override OperationResultCode OpenStore(IProgressPresenter progressPresenter, ICancelable cancelable, bool create, ILogger logger)
		{
			//CREATE DUMMY MAIN FOLDER OR STORE ROOT
			EMLAssetFolder storeRootFolder = new EMLAssetFolder(null, this, null);

			//CREATE ROOT FOLDER FOR ASSETS
			EMLAssetFolder mainFolder = new EMLAssetFolder(_storeRootDiskPath, this, storeRootFolder);

			mainFolder.PrepareContent();

			//SAVE STORE ROOT FOLDER
			_storeRootAssetFolder = storeRootFolder;

			bool bWalked = PopulateEMLFolders(_storeRootDiskPath, mainFolder, progressPresenter, cancelable, logger);

			// An empty store leaves only the dummy root.
			if(mainFolder.ContentCount == 0 && mainFolder.GetSubFolders().Count == 0)
			{
				storeRootFolder.DeleteAssetFolder(mainFolder);
			}

			return cancelable.Cancel() ? OperationResultCode.Canceled : (bWalked ? OperationResultCode.Completed : OperationResultCode.Failed);
		}

		public override IAssetFolder GetDefaultFolder(AssetFolderType folderType)
		{
			AssetFolderBase retVal = null;

			// Only the email type has a default, and it is the dummy root, not the main folder.
			if(AssetFolderType.kAssetFolderTypeEmail == folderType)
			{
				retVal = _storeRootAssetFolder;
			}

			return retVal;
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose(bool disposing)
		{
			try
			{
			}
			finally
			{
				//BASE DISPOSE
				base.Dispose(disposing);
			}
		}
	}
}
