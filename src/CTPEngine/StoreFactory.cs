using System;
using System.Runtime.CompilerServices;
using CalviNix;

namespace CTPEngine
{
	public class StoreFactory
	{
		public static IAssetStoreMutable CreateStoreMutable(StoreType storeType, String storeDiskPath, String storeName)
		{
			PSTMAPIAssetStoreMutable retStore = null;

			// Only the orphan PST type produces a store. Every other type returns null.
			if(StoreType.kOrphanPSTMAPIStore == storeType)
			{
				retStore = new PSTMAPIAssetStoreMutable(storeDiskPath, storeName);
			}

			return retStore;
		}
	}
}
