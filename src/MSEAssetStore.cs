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
		/// Empty folders are kept. An exception silently ends the current level.
		/// </summary>
		protected void PopulateMailFolders(String folderDiskPath, MSEMailAssetFolder parentFolderArg, IProgressPresenter progressPresenter, ICancelable cancelable)
		{
			try
			{
				progressPresenter.CurrentProgressLabel = folderDiskPath;

				List<String> folderPaths = new List<String>(Directory.EnumerateDirectories(folderDiskPath));

				foreach(String folderName in folderPaths)
				{
					if(cancelable.Cancel())
						break;

					MSEMailAssetFolder emailInformation = new MSEMailAssetFolder(folderName, null, this, parentFolderArg);

					emailInformation.PrepareContent();

					PopulateMailFolders(folderName, emailInformation, progressPresenter, cancelable);
				}
			}
			catch(Exception)
			{
			}
		}

		public override OperationResultCode OpenStore(IProgressPresenter progressPresenter, ICancelable cancelable, bool create, ILogger logger)
		{
			MSEMailAssetFolder mainFolder = new MSEMailAssetFolder(null, null, this, null);

			//SAVE STORE ROOT FOLDER
			_storeRootAssetFolder = mainFolder;

			// Only the "Mail" subdirectory is walked. If it is missing, the store opens with an
			// empty root and still reports Completed.
			if(Directory.Exists(_storeRootDiskPath + "\\Mail"))
			{
				PopulateMailFolders(_storeRootDiskPath + "\\Mail", mainFolder, progressPresenter, cancelable);
			}

			return cancelable.Cancel() ? OperationResultCode.Canceled : OperationResultCode.Completed;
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
