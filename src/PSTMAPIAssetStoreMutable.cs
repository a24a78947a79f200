/*
 * Adds the IAssetStoreMutable accessors to the PST store. No default folders are offered, whatever
 * the create flag says.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace CalviNix
{
	internal partial class PSTMAPIAssetStoreMutable : PSTMAPIAssetStore, IAssetStoreMutable
	{
		public virtual IAssetFolderMutable GetDefaultFolderMutable(AssetFolderType folderType, bool create)
		{
			return null;
		}

		public virtual IAssetFolderMutable GetStoreRootFolderMutable()
		{
			// Returns the same root object the read-only store uses.
			return _storeRootAssetFolder;
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose(bool disposing)
		{
			// Disposal adds nothing here. The base class releases the MAPI objects.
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
