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
		/// each subdirectory, named with its whole name and walked in turn. Any exception silently
		/// ends this level; a store path that is a file has nothing to walk.
		/// </summary>
		protected void PopulateMBOXFolders(String folderDiskPath, MBOXAssetFolder parentFolderArg, IProgressPresenter progressPresenter, ICancelable cancelable)
		{
			try
			{
				progressPresenter.CurrentProgressLabel = folderDiskPath;

				List<String> entryPaths = new List<String>(Directory.EnumerateFileSystemEntries(folderDiskPath));

				foreach(String entryPath in entryPaths)
				{
					if(cancelable.Cancel())
						break;

					if(Directory.Exists(entryPath))
					{
						MBOXAssetFolder pDirectoryFolder = new MBOXAssetFolder(entryPath, Path.GetFileName(entryPath), this, parentFolderArg);

						PopulateMBOXFolders(entryPath, pDirectoryFolder, progressPresenter, cancelable);
					}
					else if(MBOXAssetFolder.IsMBOXFile(entryPath))
					{
						MBOXAssetFolder pMBOXFolder = new MBOXAssetFolder(entryPath, null, this, parentFolderArg);

						pMBOXFolder.PrepareContent();
					}
				}
			}
			catch(Exception)
			{
			}
		}
	}
}
