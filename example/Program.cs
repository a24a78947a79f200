// The README's example: opens a mail store and prints its folder tree, and each folder's messages.
// Usage: example <StoreType> <path>
using System;
using CalviNix;
using CTPEngine;

// The caller's own progress display, cancel flag and log, here on the console.
class ConsoleCaller : IProgressPresenter, ICancelable, ILogger
{
    public string CurrentProgressLabel { set { } }

    public bool Cancel() { return false; }

    public void WriteLog(string message, bool isError, bool isVerbose) { Console.Error.WriteLine("log: " + message); }
}

static class Program
{
    static int Main(string[] args)
    {
        StoreType storeType = (StoreType)Enum.Parse(typeof(StoreType), args[0]);
        bool create = storeType == StoreType.kOrphanPSTMAPIStore;
        ConsoleCaller caller = new ConsoleCaller();

        IAssetStore store;
        if (create)
        {
            MAPISystemUtilities.MAPIInitialize();
            store = StoreFactory.CreateStoreMutable(storeType, args[1], "Example");
        }
        else
        {
            store = StoreFactory.CreateStore(storeType, args[1], "Example");
        }

        using (store)
        {
            OperationResultCode result = store.OpenStore(caller, caller, create, caller);
            Console.WriteLine(result);
            if (result != OperationResultCode.Completed)
                return 1;
            Print(store.GetStoreRootFolder(), "");
        }
        return 0;
    }

    static void Print(IAssetFolder folder, string indent)
    {
        long units = folder.QueryTotalAssetUnits();
        Console.WriteLine(indent + folder.FullFolderPath + "  " + folder.FolderType + ", count " + folder.ContentCount + ", units " + units);

        // A folder with no units has nothing to query.
        IAssetQueryResult result;
        while (units > 0 && (result = folder.QueryAsset()) != null)
        {
            IEmailAsset email = result.Asset as IEmailAsset;
            Console.WriteLine(indent + "  * " + result.Asset.Details + ", read " + (email != null && email.IsRead) + ", units " + result.AssetUnitSize);
            ((IDisposable)result).Dispose();
        }

        foreach (IAssetFolder subFolder in folder.GetSubFolders())
            Print(subFolder, indent + "  ");
    }
}
