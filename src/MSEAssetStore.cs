/*
 * Opens an MSE store by mirroring the directories under the store path's Mail subdirectory. Each
 * directory becomes a mail folder under a nameless root, and its content is prepared before its
 * own children are walked. Read failures are logged and passed up as false, and OpenStore turns
 * that into Failed unless the walk was canceled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace CalviNix
{
	internal class MSEAssetStore : AssetStoreBase
	{
		public MSEAssetStore(string storeDiskPath, string storeName) : base(storeDiskPath, storeName)
		{
		}

		/// <summary>
		/// Every subdirectory becomes a folder with its content prepared, recursing depth first.
		/// Empty folders are kept. An exception ends the current level, is logged and makes the
		/// result false.
		/// </summary>
		protected bool PopulateMailFolders(String folderDiskPath, MSEMailAssetFolder parentFolderArg, IProgressPresenter progressPresenter, ICancelable cancelable, ILogger logger)
		{
			bool retVal = true;

			try
			{
				progressPresenter.CurrentProgressLabel = folderDiskPath;

				// The child list is read in full here. An enumeration error throws before any
				// child of this level is added.
				List<String> folderPaths = new List<String>(Directory.EnumerateDirectories(folderDiskPath));

				foreach(String folderName in folderPaths)
				{
					// Cancellation is checked before each sibling. Folders added up to that point
					// stay in the tree.
					if(cancelable.Cancel())
						break;

					MSEMailAssetFolder pMailFolder = new MSEMailAssetFolder(folderName, null, this, parentFolderArg);

					// If PrepareContent throws, the catch below ends this whole level, and the
					// remaining siblings are skipped.
					pMailFolder.PrepareContent();

					// Combining with &= keeps the first failure: true & false & true stays false.
					retVal &= PopulateMailFolders(folderName, pMailFolder, progressPresenter, cancelable, logger);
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
			MSEMailAssetFolder mainFolder = new MSEMailAssetFolder(null, null, this, null);
			bool bWalked = true;

			//SAVE STORE ROOT FOLDER
			_storeRootAssetFolder = mainFolder;

			// If there is no Mail subdirectory, the root stays empty and bWalked stays true, so
			// the store opens as Completed.
			if(Directory.Exists(_storeRootDiskPath + "\\Mail"))
			{
				bWalked = PopulateMailFolders(_storeRootDiskPath + "\\Mail", mainFolder, progressPresenter, cancelable, logger);
			}

			// A cancel outranks both Completed and Failed.
			return cancelable.Cancel() ? OperationResultCode.Canceled : (bWalked ? OperationResultCode.Completed : OperationResultCode.Failed);
		}

		public override IAssetFolder GetDefaultFolder(AssetFolderType folderType)
		{
			return null;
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
