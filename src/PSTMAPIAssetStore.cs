/*
 * Holds the MAPI session and message store pointers for PST-backed stores. No default folders are
 * offered.
 */
using System.Runtime.ExceptionServices;

namespace CalviNix
{
	internal partial class PSTMAPIAssetStore : AssetStoreBase
	{
		protected unsafe IMAPISession* _mapiSessionP;

		protected unsafe IMsgStore* _messageStoreP;

		public override IAssetFolder GetDefaultFolder(AssetFolderType folderType)
		{
			return null;
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose(bool disposing)
		{
			try
			{
				// MAPI objects are released only on explicit disposal. The finally block still
				// runs the base disposal if the release throws.
				if(disposing)
				{
					ReleaseMAPIObjects();
				}
			}
			finally
			{
				//BASE DISPOSE
				base.Dispose(disposing);
			}
		}
	}
}
