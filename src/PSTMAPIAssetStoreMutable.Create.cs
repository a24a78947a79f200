/*
 * Creates a mutable PST store, passing the path and name to its base.
 */
namespace CalviNix
{
	internal partial class PSTMAPIAssetStoreMutable
	{
		public PSTMAPIAssetStoreMutable(string storeDiskPath, string storeName) : base(storeDiskPath, storeName)
		{
		}
	}
}
