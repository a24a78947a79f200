using System;
using System.Collections.Generic;
using System.IO;

namespace CalviNix
{
	internal partial class MBOXAssetStore
	{
		public MBOXAssetStore(string storeDiskPath, string storeName) : base(storeDiskPath, storeName)
		{
		}

		/// <summary>
		/// Adds a folder for each mbox file of folderDiskPath (a file starting with "From ") and for
		/// each subdirectory, named with its whole name and walked in turn. Any exception ends this
		/// level, is logged and makes the result false; a store path that is a file, or none, has
		/// nothing to walk.
		/// </summary>
		protected bool PopulateMBOXFolders(String folderDiskPath, MBOXAssetFolder parentFolderArg, IProgressPresenter progressPresenter, ICancelable cancelable, ILogger logger)
		{
			bool retVal = true;

			try
			{
				progressPresenter.CurrentProgressLabel = folderDiskPath;

				if(!Directory.Exists(folderDiskPath))
					return retVal;

				List<String> entryPaths = new List<String>(Directory.EnumerateFileSystemEntries(folderDiskPath));

				foreach(String entryPath in entryPaths)
				{
					if(cancelable.Cancel())
						break;

					if(Directory.Exists(entryPath))
					{
						MBOXAssetFolder pDirectoryFolder = new MBOXAssetFolder(entryPath, Path.GetFileName(entryPath), this, parentFolderArg);

						retVal &= PopulateMBOXFolders(entryPath, pDirectoryFolder, progressPresenter, cancelable, logger);
					}
					else if(MBOXAssetFolder.IsMBOXFile(entryPath))
					{
						MBOXAssetFolder pMBOXFolder = new MBOXAssetFolder(entryPath, null, this, parentFolderArg);

						pMBOXFolder.PrepareContent();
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
	}
}
