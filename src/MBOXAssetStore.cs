/*
 * Opens an MBOX store with two levels of folders. A nameless store root holds a main folder named
 * after the last segment of the root disk path. The main folder's content is prepared first, and
 * then PopulateMBOXFolders walks the disk tree under it.
 */
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace CalviNix
{
	internal partial class MBOXAssetStore : AssetStoreBase
	{
		public override OperationResultCode OpenStore(IProgressPresenter progressPresenter, ICancelable cancelable, bool create, ILogger logger)
		{
			//CREATE DUMMY MAIN FOLDER OR STORE ROOT
			MBOXAssetFolder storeRootFolder = new MBOXAssetFolder(null, null, this, null);

			//CREATE ROOT FOLDER FOR ASSETS
			MBOXAssetFolder mainFolder = new MBOXAssetFolder(_storeRootDiskPath, Path.GetFileName(_storeRootDiskPath), this, storeRootFolder);

			// No emptiness check follows, so the main folder stays in the tree even when it and
			// its subtree hold nothing.
			mainFolder.PrepareContent();

			//SAVE STORE ROOT FOLDER
			_storeRootAssetFolder = storeRootFolder;

			bool bWalked = PopulateMBOXFolders(_storeRootDiskPath, mainFolder, progressPresenter, cancelable, logger);

			// Cancellation is checked after the walk and wins over its outcome. Otherwise a false
			// walk result gives Failed.
			return cancelable.Cancel() ? OperationResultCode.Canceled : (bWalked ? OperationResultCode.Completed : OperationResultCode.Failed);
		}

		/// <summary>
		/// Every folder type returns null.
		/// </summary>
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
