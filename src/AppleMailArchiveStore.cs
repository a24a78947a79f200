using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.ExceptionServices;

namespace CalviNix
{
	internal class AppleMailArchiveStore : AssetStoreBase
	{
		public AppleMailArchiveStore(string storeDiskPath, string storeName) : base(storeDiskPath, storeName)
		{
		}

		/// <summary>
		/// Recursively adds a folder for each subdirectory of folderDiskPath under parentFolderArg.
		/// Any exception ends this level, is logged and makes the result false; folders already
		/// added stay in the tree.
		/// </summary>
		protected bool PopulateMailFolders(String folderDiskPath, AppleMailArchiveAssetFolder parentFolderArg, IProgressPresenter progressPresenter, ICancelable cancelable, ILogger logger)
		{
			bool retVal = true;

			try
			{
				progressPresenter.CurrentProgressLabel = folderDiskPath;

				List<String> folderPaths = new List<String>(Directory.EnumerateDirectories(folderDiskPath));

				// The list is built before looping, so the enumeration is complete before any
				// folder is added.
				foreach (String folderName in folderPaths)
				{
					if(cancelable.Cancel())
						break;

					//IF THIS FOLDER IS AN MBOX FORMAT FOLDER
					if(Path.GetExtension(folderName).Equals(".mbox", StringComparison.InvariantCultureIgnoreCase))
					{
						AppleMailArchiveAssetFolder pMailFolder;

						//ADD APPLE MAIL FOLDER TO CACHE
						pMailFolder = new AppleMailArchiveAssetFolder(folderName, null, this, parentFolderArg);

						pMailFolder.PrepareContent();

						// The subfolders of "X.mbox" live in a sibling directory "X" beside it,
						// not inside the .mbox directory.
						String subFolder = Path.GetDirectoryName(folderName) + "\\" + Path.GetFileNameWithoutExtension(folderName);

						//CHECK IF THIS HAS A SUB-FOLDER
						if(Directory.Exists(subFolder))
						{
							//ENUMERATE MAIL FOLDERS
							retVal &= PopulateMailFolders(subFolder, pMailFolder, progressPresenter, cancelable, logger);
						}
					}
					else if(Directory.Exists(folderName + ".mbox"))
					{
						//MbOx FOLDERS ALREADY PROCESSED
						continue;
					}
					else
					{
						// A plain directory gets a folder node but is not descended into and has
						// no content prepared.
						AppleMailArchiveAssetFolder pDirectoryFolder = new AppleMailArchiveAssetFolder(folderName, null, this, parentFolderArg);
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
			// The root has a null disk path; the store's disk path is walked for its children
			// instead.
			AppleMailArchiveAssetFolder mainFolder = new AppleMailArchiveAssetFolder(null, null, this, null);

			//SAVE STORE ROOT FOLDER
			_storeRootAssetFolder = mainFolder;

			bool bWalked = PopulateMailFolders(_storeRootDiskPath, mainFolder, progressPresenter, cancelable, logger);

			// Returns Canceled whenever cancel is set at the end, even if the walk had already
			// finished.
			return cancelable.Cancel() ? OperationResultCode.Canceled : (bWalked ? OperationResultCode.Completed : OperationResultCode.Failed);
		}

		public override IAssetFolder GetDefaultFolder(AssetFolderType folderType)
		{
			//AppleMail STORE DOES NOT HAVE DEFAULT FOLDERS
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
