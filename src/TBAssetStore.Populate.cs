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
		/// walked. Index files and .sbd directories are no folders. Any exception ends this level,
		/// is logged and makes the result false.
		/// </summary>
		protected bool PopulateMailFolders(String folderDiskPath, TBAssetFolder parentFolderArg, IProgressPresenter progressPresenter, ICancelable cancelable, ILogger logger)
		{
			bool retVal = true;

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

						retVal &= PopulateMailFolders(entryPath, pDirectoryFolder, progressPresenter, cancelable, logger);
					}
					else if(Path.GetExtension(entryPath).Length == 0)
					{
						TBAssetFolder pMailFolder = new TBAssetFolder(entryPath, null, this, parentFolderArg);

						pMailFolder.PrepareContent();

						//CHECK IF THIS HAS A SUB-FOLDER
						if(Directory.Exists(entryPath + ".sbd"))
						{
							retVal &= PopulateMailFolders(entryPath + ".sbd", pMailFolder, progressPresenter, cancelable, logger);
						}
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
