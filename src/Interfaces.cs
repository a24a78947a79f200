/*
 * Declares the contracts between callers and the store kinds. A store is opened with the caller's
 * progress, cancel and log objects, then gives a root folder. Folders nest through GetSubFolders,
 * and each folder hands out its assets one at a time through QueryAsset. A caller creates a store
 * and calls OpenStore, and walks the root folder only on Completed; the example disposes each
 * query result, and the store when done.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;

namespace CalviNix
{
    //Result of a store or folder operation
    public enum OperationResultCode
    {
        Completed,
        /// <summary>
        /// The PST store returns this when Cancel() answers true after the root folder has opened,
        /// and it keeps what it opened.
        /// </summary>
        Canceled,
        Failed
    }

    //What a folder holds
    public enum AssetFolderType
    {
        kAssetFolderTypeAssets,
        kAssetFolderTypeEmail,
        kAssetFolderTypeContacts,
        kAssetFolderTypeCalendar
    }

    //Kinds of store that StoreFactory creates
    public enum StoreType
    {
        /// <summary>
        /// The example starts MAPI and uses CreateStoreMutable only for this kind, opening with
        /// create set so that a missing PST file is made.
        /// </summary>
        kOrphanPSTMAPIStore,
        kEMLStore,
        kMBOXStore,
        kAppleMailArchiveStore,
        kAppleMailDBStore,
        kMSEStore,
        kTBStore,
        kOLMArchiveStore
    }

    //Caller's progress display
    public interface IProgressPresenter
    {
        string CurrentProgressLabel { set; }
    }

    //Caller's cancel flag, polled per item
    public interface ICancelable
    {
        /// <summary>
        /// Polled before each directory entry while folders are populated; true ends that level's
        /// walk and keeps the folders built so far.
        /// </summary>
        bool Cancel();
    }

    //Caller's log
    public interface ILogger
    {
        void WriteLog(string message, bool isError, bool isVerbose);
    }

    //A store of asset folders
    public interface IAssetStore : IDisposable
    {
        string StoreName { get; }
        string StoreDiskPath { get; }
        /// <summary>
        /// For a PST store, a failure is logged with its MAPI code and releases what was opened.
        /// </summary>
        OperationResultCode OpenStore(IProgressPresenter progressPresenter, ICancelable cancelable, [MarshalAs(UnmanagedType.U1)] bool create, ILogger logger);
        IAssetFolder GetDefaultFolder(AssetFolderType folderType);
        IAssetFolder GetStoreRootFolder();
    }

    //A store whose folders can be changed
    public interface IAssetStoreMutable : IAssetStore
    {
        IAssetFolderMutable GetDefaultFolderMutable(AssetFolderType folderType, bool create);
        IAssetFolderMutable GetStoreRootFolderMutable();
    }

    //A folder of assets
    public interface IAssetFolder : IDisposable
    {
        AssetFolderType FolderType { get; }
        long ContentCount { get; }
        string FolderName { get; }
        string FullFolderPath { get; }
        string FolderDiskPath { get; }
        IAssetFolder ParentFolder { get; }
        IAssetStore OwnerStore { get; }
        ReadOnlyCollection<IAssetFolder> GetSubFolders();
        /// <summary>
        /// The example queries a folder only when this is above zero.
        /// </summary>
        long QueryTotalAssetUnits();
        /// <summary>
        /// Returns the next asset, or null at the end; for mbox folders every later call stays null
        /// until ResetQuery reopens the file at its first message.
        /// </summary>
        IAssetQueryResult QueryAsset();
        void ResetQuery();
        void PrepareContent();
    }

    //A folder that can be changed
    public interface IAssetFolderMutable : IAssetFolder
    {
        ReadOnlyCollection<IAssetFolderMutable> GetSubFoldersMutable();
        IAssetFolderMutable CreateAssetFolder(string folderName, AssetFolderType folderType);
        [return: MarshalAs(UnmanagedType.U1)]
        bool DeleteAssetFolder(IAssetFolderMutable folderToDelete);
        CopyResult CopyAssets(IAssetFolder sourceFolder, IProgressPresenter progressPresenter, ILogger logReport, ICancelable cancelable);
    }

    //One result of a folder query
    public interface IAssetQueryResult
    {
        IAsset Asset { get; }
        /// <summary>
        /// For mbox, the message's span in the file, its "From " line included: a 12-byte From line
        /// and 88 bytes of message give 100.
        /// </summary>
        long AssetUnitSize { get; }
    }

    //An asset
    public interface IAsset : IDisposable
    {
        string Details { get; }
    }

    //An email message
    public interface IEmailAsset : IAsset
    {
        bool IsRead { [return: MarshalAs(UnmanagedType.U1)] get; }
        [return: MarshalAs(UnmanagedType.U1)]
        unsafe bool ConvertToMAPIMessage(IMessage* message, IMAPISession* sessionP);
        [return: MarshalAs(UnmanagedType.U1)]
        unsafe bool ConvertToMBOX(NativeByteStream* mboxStream);
        [return: MarshalAs(UnmanagedType.U1)]
        unsafe bool ConvertToEML(NativeByteStream* emlStream);
    }

    //A contact
    public interface IContactAsset : IAsset
    {
        [return: MarshalAs(UnmanagedType.U1)]
        unsafe bool ConvertToMAPIMessage(IMessage* message, IMAPISession* session);
        [return: MarshalAs(UnmanagedType.U1)]
        unsafe bool ConvertToVCF(NativeByteStream* vcfStream);
    }

    //A calendar event
    public interface ICalendarEventAsset : IAsset
    {
        [return: MarshalAs(UnmanagedType.U1)]
        unsafe bool ConvertToMAPIMessage(IMessage* message, IMAPISession* session);
        [return: MarshalAs(UnmanagedType.U1)]
        unsafe bool ConvertToICS(NativeByteStream* icsStream);
    }
}
