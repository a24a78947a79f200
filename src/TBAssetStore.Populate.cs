using System;
using System.Collections.Generic;
using System.IO;

namespace CalviNix
{
	internal partial class TBAssetStore
	{
		public TBAssetStore(string storeDiskPath, string storeName) : base(storeDiskPath, storeName)
		{
		}

		/// <summary>
		/// Each file without extension is a mail folder, its subfolders in "&lt;file&gt;.sbd" beside
		/// it. Each other directory (an account) becomes a folder named with its whole name and is
		/// walked. Index files and .sbd directories are no folders. Any exception silently ends
		/// this level.
		/// </summary>
		protected void PopulateMailFolders(String folderDiskPath, TBAssetFolder parentFolderArg, IProgressPresenter progressPresenter, ICancelable cancelable)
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
						//.SBD DIRECTORIES ARE WALKED THROUGH THEIR MBOX FILE
						if(Path.GetExtension(entryPath).Equals(".sbd", StringComparison.InvariantCultureIgnoreCase))
							continue;

						TBAssetFolder pDirectoryFolder = new TBAssetFolder(entryPath, Path.GetFileName(entryPath), this, parentFolderArg);

						PopulateMailFolders(entryPath, pDirectoryFolder, progressPresenter, cancelable);
					}
					else if(Path.GetExtension(entryPath).Length == 0)
					{
						TBAssetFolder pMailFolder = new TBAssetFolder(entryPath, null, this, parentFolderArg);

						pMailFolder.PrepareContent();

						//CHECK IF THIS HAS A SUB-FOLDER
						if(Directory.Exists(entryPath + ".sbd"))
						{
							PopulateMailFolders(entryPath + ".sbd", pMailFolder, progressPresenter, cancelable);
						}
					}
				}
			}
			catch(Exception)
			{
			}
		}
	}
}
