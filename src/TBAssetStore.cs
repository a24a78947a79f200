/*
 * Opens a TB store by building a nameless root folder, saving it as the store root, and passing it
 * to PopulateMailFolders with the store disk path.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace CalviNix
{
	internal partial class TBAssetStore : AssetStoreBase
	{
		public override OperationResultCode OpenStore(IProgressPresenter progressPresenter, ICancelable cancelable, bool create, ILogger logger)
		{
			TBAssetFolder rootFolder = new TBAssetFolder(null, null, this, null);
			
			// The root is saved before the walk. Folders added by a walk that fails or is canceled
			// partway still hang from it.
			_storeRootAssetFolder = rootFolder;

			bool bWalked = PopulateMailFolders(_storeRootDiskPath, rootFolder, progressPresenter, cancelable, logger);

			// A cancel gives Canceled even when the walk also failed.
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
