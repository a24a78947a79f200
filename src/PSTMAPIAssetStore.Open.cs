using System.Runtime.InteropServices;

namespace CalviNix
{
	internal partial class PSTMAPIAssetStore
	{
		public PSTMAPIAssetStore(string storeDiskPath, string storeName) : base(storeDiskPath, storeName)
		{
		}

		/// <summary>
		/// Logs on, opens the PST at the store's disk path (creating it when create is set) and
		/// makes its root folder the store root. A failure is logged and releases what was opened.
		/// </summary>
		public override unsafe OperationResultCode OpenStore(IProgressPresenter progressPresenter, ICancelable cancelable, [MarshalAs(UnmanagedType.U1)] bool create, ILogger logger)
		{
			IMAPISession* sessionP = null;
			IMsgStore* storeP = null;
			IMAPIFolder* rootFolderP = null;

			progressPresenter.CurrentProgressLabel = _storeRootDiskPath;

			//LOG ON
			int hr = MAPIGlobals.MAPILogonEx(&sessionP);
			_mapiSessionP = sessionP;

			//OPEN OR CREATE THE PST
			if(hr == MAPIGlobals.S_OK)
			{
				hr = sessionP->OpenMsgStore(_storeRootDiskPath, create, &storeP);
				_messageStoreP = storeP;
			}

			//OPEN ITS ROOT FOLDER
			if(hr == MAPIGlobals.S_OK)
			{
				hr = storeP->OpenRootFolder(&rootFolderP);
			}

			if(hr != MAPIGlobals.S_OK)
			{
				logger.WriteLog("Following PST store could not be opened (MAPI error 0x" + hr.ToString("X8") + "):\r\n" + _storeRootDiskPath, true, false);
				ReleaseMAPIObjects();
				return OperationResultCode.Failed;
			}

			//SAVE STORE ROOT FOLDER
			_storeRootAssetFolder = new PSTMAPIAssetFolderMutable(_mapiSessionP, rootFolderP, null, AssetFolderType.kAssetFolderTypeAssets, this, null);

			return cancelable.Cancel() ? OperationResultCode.Canceled : OperationResultCode.Completed;
		}

		/// <summary>
		/// Releases the store, then the session.
		/// </summary>
		protected unsafe void ReleaseMAPIObjects()
		{
			IMsgStore* storeP = _messageStoreP;
			if(storeP != null)
			{
				storeP->Release();
				NativeModule.delete(storeP);
			}
			_messageStoreP = null;

			IMAPISession* sessionP = _mapiSessionP;
			if(sessionP != null)
			{
				sessionP->Release();
				NativeModule.delete(sessionP);
			}
			_mapiSessionP = null;
		}
	}
}
