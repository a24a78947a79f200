/*
 * Maps a StoreType to a new store for the given disk path and name. Read-only source types go
 * through CreateStore and the orphan PST type goes through CreateStoreMutable. Neither method
 * opens the store: the caller still runs OpenStore on the result and must handle null.
 */
using System;
using System.Runtime.CompilerServices;
using CalviNix;

namespace CTPEngine
{
	public class StoreFactory
	{
		/// <summary>
		/// kOrphanPSTMAPIStore has no case in the switch below, so it returns null here.
		/// </summary>
		public static IAssetStore CreateStore(StoreType storeType, String storeDiskPath, String storeName)
		{
			AssetStoreBase retStore = null;

			// Each source type produces its own store. Every other type returns null.
			switch(storeType)
			{
				case StoreType.kEMLStore: retStore = new EMLAssetStore(storeDiskPath, storeName); break;
				case StoreType.kMBOXStore: retStore = new MBOXAssetStore(storeDiskPath, storeName); break;
				case StoreType.kAppleMailArchiveStore: retStore = new AppleMailArchiveStore(storeDiskPath, storeName); break;
				case StoreType.kAppleMailDBStore: retStore = new AppleMailDBStore(storeDiskPath, storeName); break;
				case StoreType.kMSEStore: retStore = new MSEAssetStore(storeDiskPath, storeName); break;
				case StoreType.kTBStore: retStore = new TBAssetStore(storeDiskPath, storeName); break;
				case StoreType.kOLMArchiveStore: retStore = new OLMArchiveStore(storeDiskPath, storeName); break;
			}

			return retStore;
		}

		public static IAssetStoreMutable CreateStoreMutable(StoreType storeType, String storeDiskPath, String storeName)
		{
			PSTMAPIAssetStoreMutable retStore = null;

			// This is the only type that yields a mutable store. Any other StoreType returns null.
			if(StoreType.kOrphanPSTMAPIStore == storeType)
			{
				retStore = new PSTMAPIAssetStoreMutable(storeDiskPath, storeName);
			}

			return retStore;
		}
	}
}
