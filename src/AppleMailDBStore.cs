using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.ExceptionServices;

namespace CalviNix
{
	internal class AppleMailDBStore : AssetStoreBase
	{
		public AppleMailDBStore(string storeDiskPath, string storeName) : base(storeDiskPath, storeName)
		{
		}

		/// <summary>
		/// A V1 store has a "Mailboxes" directory directly under the given path.
		/// </summary>
		protected bool IsValidV1Folder(String folderDiskPath)
		{
			return Directory.Exists(folderDiskPath + "\\Mailboxes");
		}

		/// <summary>
		/// A V2 store needs both "V2\Mailboxes" and "V2\MailData"; either one alone is rejected.
		/// </summary>
		protected bool IsValidV2Folder(String folderDiskPath)
		{
			bool result = false;

			String VFolder = folderDiskPath + "\\V2";

			if(Directory.Exists(VFolder))
			{
				Boolean exist0 = Directory.Exists(VFolder + "\\Mailboxes");
				Boolean exist1 = Directory.Exists(VFolder + "\\MailData");

				if(exist0 && exist1)
				{
					result = true;
				}
			}

			return result;
		}

		/// <summary>
		/// Walks a V1 tree. Hidden directories are skipped. A directory becomes an email folder
		/// when it fits either pattern below, and a plain directory otherwise. An exception ends
		/// this level, or one mailbox's content alone; it is logged and makes the result false.
		/// </summary>
		protected bool PopulateMailFoldersV1(String folderDiskPath, AppleAssetFolder parentFolderArg, IProgressPresenter progressPresenter, ICancelable cancelable, ILogger logger)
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

					DirectoryInfo directoryInfo = new DirectoryInfo(folderName);

					if((directoryInfo.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden)
						continue;

					//PATTERN SEARCH
					bool migratePattern = false, migratedPattern = false;

					if(Path.GetExtension(folderName).Equals(".mbox", StringComparison.CurrentCultureIgnoreCase))
					{
						//CHECK TO MAKE SURE THE EXCPECTED SUB-FOLDERS ARE PRESENT
						String path1 = folderName + "\\Messages";
						String path2 = folderName + "\\Messages.mbox";

						bool path1Exists = Directory.Exists(path1);
						bool path2Exists = Directory.Exists(path2);

						// A .mbox or .imapmbox directory missing either "Messages" or
						// "Messages.<ext>" is treated as a mail folder. When both are present it
						// counts as mail only if the "mbox" check below also matches.
						if(!path1Exists || !path2Exists)
						{
							//THEY DON'T EXISTS : WE ASSUME THIS IS NOT AN MBOX DIRECTORY
							migratePattern = true;
						}
						else
						{
							//THEY EXISTS : WE ASSUME THIS IS A MBOX DIRECTORY
							migratePattern = false;
						}
					}
					else if(Path.GetExtension(folderName).Equals(".imapmbox", StringComparison.CurrentCultureIgnoreCase))
					{
						//CHECK TO MAKE SURE THE EXCPECTED SUB-FOLDERS ARE PRESENT
						String path1 = folderName + "\\Messages";
						String path2 = folderName + "\\Messages.imapmbox";

						bool path1Exists = Directory.Exists(path1);
						bool path2Exists = Directory.Exists(path2);

						if(!path1Exists || !path2Exists)
						{
							//THEY DON'T EXISTS : WE ASSUME THIS IS NOT AN MBOX DIRECTORY
							migratePattern = true;
						}
						else
						{
							//THEY EXISTS : WE ASSUME THIS IS A MBOX DIRECTORY
							migratePattern = false;
						}
					}

					// A directory holding an "mbox" subdirectory counts as mail whatever its
					// extension.
					if(Directory.Exists(folderName + "\\mbox"))
					{
						//MIGRATED PATTERN
						migratedPattern = true;
					}
					else
					{
						//NOT MIGRATED PATTERN
						migratedPattern = false;
					}

					//CHECK FOLDER TYPE
					if(migratePattern || migratedPattern)
					{
						//WE ASSUME THIS IS AN EMAIL FOLDER
						AppleMailAssetFolderV1 pEmailFolder = new AppleMailAssetFolderV1(0, Path.GetFileNameWithoutExtension(folderName), folderName, this, parentFolderArg);

						//A MAILBOX THAT CAN'T BE READ DOES NOT END THIS LEVEL
						try
						{
							pEmailFolder.PrepareContent();
						}
						catch(Exception e)
						{
							LogUnreadFolder(logger, folderName, e);
							retVal = false;
						}

						//CHECK IF THIS HAS A SUB-FOLDER
						retVal &= PopulateMailFoldersV1(folderName, pEmailFolder, progressPresenter, cancelable, logger);
					}
					else
					{
						//WE ASSUME THIS IS A DIRECTORY
						AppleAssetFolder pDirectoryFolder = new AppleAssetFolder(-1, null, folderName, this, parentFolderArg);

						//CHECK IF THIS HAS A SUB-FOLDER
						retVal &= PopulateMailFoldersV1(folderName, pDirectoryFolder, progressPresenter, cancelable, logger);

						// Runs after the recursion, so a directory is pruned only when nothing
						// beneath it became a folder. Its own messages are not considered.
						if(pDirectoryFolder.GetSubFolders().Count == 0)
						{
							//GARBAGE FOLDER : NO SUB-FOLDERS IN IT, ERASE IT
							parentFolderArg.DeleteAssetFolder(pDirectoryFolder);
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

		/// <summary>
		/// Walks a V2 tree. isMBOXChild is true inside a .mbox directory, where only nested .mbox
		/// directories become folders. All other directories there are skipped. Exceptions are
		/// handled as in V1.
		/// </summary>
		protected bool PopulateMailFoldersV2(String folderDiskPath, AppleAssetFolder parentFolderArg, bool isMBOXChild, IProgressPresenter progressPresenter, ICancelable cancelable, ILogger logger)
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

					DirectoryInfo directoryInfo = new DirectoryInfo(folderName);

					if((directoryInfo.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden)
						continue;

					progressPresenter.CurrentProgressLabel = folderName;

					//PATTERN SEARCH
					if(Path.GetExtension(folderName).Equals(".mbox", StringComparison.CurrentCultureIgnoreCase))
					{
						AppleMailAssetFolderV2 pMailFolder = new AppleMailAssetFolderV2(0, null, folderName, this, parentFolderArg);

						//A MAILBOX THAT CAN'T BE READ DOES NOT END THIS LEVEL
						try
						{
							pMailFolder.PrepareContent();
						}
						catch(Exception e)
						{
							LogUnreadFolder(logger, folderName, e);
							retVal = false;
						}

						//PROCESS MBOX MESSAGES
						retVal &= PopulateMailFoldersV2(folderName, pMailFolder, true, progressPresenter, cancelable, logger);
					}
					else
					{
						//SKIP THIS IF THIS IS AN M-BOX CHILD
						if(isMBOXChild)
							continue;

						//WE ASSUME THIS IS NOT AN EMAIL FOLDER,
						//DISK STORAGE SHOULD BE TREATED AS EMAIL ARCHIVE/DIRECTORY.
						//ITS CHILD CAN BE EITHER DIRECTORY OR EMAIL FOLDER

						//THIS IS A DIRECTORY
						AppleAssetFolder pDirectoryFolder = new AppleAssetFolder(-1, null, folderName, this, parentFolderArg);

						//PROCESS DIRECTORY MESSAGES
						retVal &= PopulateMailFoldersV2(folderName, pDirectoryFolder, false, progressPresenter, cancelable, logger);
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
			OperationResultCode retVal = OperationResultCode.Failed;
			bool bWalked = true;

			//CREATE STORE ROOT FOLDER
			AppleAssetFolder pMainFolder = new AppleAssetFolder(-1, "Store Root", null, this, null);

			_storeRootAssetFolder = pMainFolder;

			//CHECK FOR FOLDERSS
			if(Directory.Exists(_storeRootDiskPath + "\\Mailboxes"))
			{
				//MAIL V1 pattern
				foreach(String folderName in Directory.EnumerateDirectories(_storeRootDiskPath))
				{
					if(cancelable.Cancel())
						break;

					String containerName = Path.GetFileName(folderName);

					//IMAP-, POP-, Mailboxes
					if(containerName.StartsWith("IMAP-", StringComparison.CurrentCultureIgnoreCase) || containerName.StartsWith("POP-", StringComparison.CurrentCultureIgnoreCase) ||
						containerName.StartsWith("Mailboxes", StringComparison.CurrentCultureIgnoreCase))
					{
						AppleAssetFolder mailAssetFolder = new AppleAssetFolder(-1, containerName, folderName, this, pMainFolder);

						//PROCESS V1 MESSAGES
						bWalked &= PopulateMailFoldersV1(folderName, mailAssetFolder, progressPresenter, cancelable, logger);
					}
				}

				retVal = bWalked ? OperationResultCode.Completed : OperationResultCode.Failed;
			}
			else if(IsValidV2Folder(_storeRootDiskPath))
			{
				//MAIL V2 UPDATED pattern
				foreach(String folderName in Directory.EnumerateDirectories(_storeRootDiskPath + "\\V2"))
				{
					if(cancelable.Cancel())
						break;

					String containerName = Path.GetFileName(folderName);

					if(containerName.StartsWith("IMAP-", StringComparison.CurrentCultureIgnoreCase) || containerName.StartsWith("POP-", StringComparison.CurrentCultureIgnoreCase) ||
						containerName.StartsWith("Mailboxes", StringComparison.CurrentCultureIgnoreCase))
					{
						AppleAssetFolder mailAssetFolder = new AppleAssetFolder(-1, containerName, folderName, this, pMainFolder);

						//PROCESS V2 MESSAGES
						bWalked &= PopulateMailFoldersV2(folderName, mailAssetFolder, false, progressPresenter, cancelable, logger);
					}
				}

				retVal = bWalked ? OperationResultCode.Completed : OperationResultCode.Failed;
			}
			else
			{
				// This branch, and a walk that could not read a folder, leave retVal as Failed.
				// Cancel still overrides it below.
				logger.WriteLog("Following path is not a valid Apple Mail database\"Mail\" folder:\r\n" + _storeRootDiskPath, true, false);
			}

			return cancelable.Cancel() ? OperationResultCode.Canceled : retVal;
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
