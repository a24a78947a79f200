using System;
using System.IO;

namespace TorveRex
{
	public class DiskUtilities
	{
		/// <summary>
		/// Returns the first path that does not exist. If "a.txt" exists, it tries "a(1).txt", then
		/// "a(2).txt", and so on. The check is not atomic, so the file can appear before it is
		/// created.
		/// </summary>
		public String DetermineNewFileName(String parentFolder, String fileName, String fileExt)
		{
			String attachmentFileName;

			Int32 version = 1;

			//FORM PROPOSED FILE PATH
			attachmentFileName = parentFolder + "\\" + fileName + "." + fileExt;

			//CHECK IF FILE EXISTS
			if(File.Exists(attachmentFileName))
			{
				do
				{
					//BUILD PROPOSED NEW FILE NAME
					attachmentFileName = parentFolder + "\\" + fileName + "(" + version.ToString() + ")" + "." + fileExt;

					version++;

				} while (File.Exists(attachmentFileName));
			}

			return attachmentFileName;
		}
	}
}
