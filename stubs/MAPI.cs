// Stand-in for Windows' MAPI subsystem, a host that this machine lacks: a plain replacement, not
// MAPI. A PST store is a file on disk, held open while its store object lives; folders and their
// messages live in memory. It holds only what the library and its callers call; result codes,
// property tags and flags have MAPI's values.
using System;
using System.Collections.Generic;
using System.IO;

namespace CalviNix
{
    public static class MAPIGlobals
    {
        public static bool gDebugMode;
        public static int CHK_1, CHK_2, CHK_3, CHK_4, CHK_5, CHK_6, CHK_7, CHK_8, CHK_9;
        public static int CHK_10, CHK_11, CHK_12, CHK_13, CHK_14, CHK_15, CHK_16, CHK_17;

        //Result codes
        public const int S_OK = 0;
        public const int MAPI_E_NOT_FOUND = unchecked((int)0x8004010F);
        public const int MAPI_E_NOT_INITIALIZED = unchecked((int)0x80040605);
        public const int MAPI_E_CALL_FAILED = unchecked((int)0x80004005);

        //Property tags (strings as PT_UNICODE)
        public const uint PR_MESSAGE_CLASS = 0x001A001F;
        public const uint PR_SUBJECT = 0x0037001F;
        public const uint PR_CLIENT_SUBMIT_TIME = 0x00390040;
        public const uint PR_SENDER_NAME = 0x0C1A001F;
        public const uint PR_SENDER_EMAIL_ADDRESS = 0x0C1F001F;
        public const uint PR_DISPLAY_TO = 0x0E04001F;
        public const uint PR_MESSAGE_FLAGS = 0x0E070003;
        public const uint PR_BODY = 0x1000001F;

        //PR_MESSAGE_FLAGS bits
        public const int MSGFLAG_READ = 0x00000001;

        private static bool _initialized;

        public static unsafe int MAPIInitialize(void* mapiInit)
        {
            _initialized = true;
            return S_OK;
        }

        public static void MAPIUninitialize()
        {
            _initialized = false;
        }

        //Log on; fails while the subsystem is not started
        public static unsafe int MAPILogonEx(IMAPISession** sessionP)
        {
            if (!_initialized)
                return MAPI_E_NOT_INITIALIZED;

            *sessionP = NativeModule.New<IMAPISession>(new object());
            return S_OK;
        }
    }

    public struct IMAPISession
    {
        internal IntPtr _handle;

        //Open the PST file at a path; it is created when create is set and it is missing
        public unsafe int OpenMsgStore(string pstFilePath, bool create, IMsgStore** msgStoreP)
        {
            if (!create && !File.Exists(pstFilePath))
                return MAPIGlobals.MAPI_E_NOT_FOUND;

            // MAPI answers with a result code, never an exception: a file that can't be opened fails the call.
            try
            {
                FileStream pstFile = new FileStream(pstFilePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read);
                *msgStoreP = NativeModule.New<IMsgStore>(new MAPIStore { PSTFile = pstFile });
                return MAPIGlobals.S_OK;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return MAPIGlobals.MAPI_E_CALL_FAILED;
            }
        }

        public uint Release()
        {
            NativeModule.Free(ref _handle);
            return 0;
        }
    }

    //A store: its file and its root folder's saved messages
    internal class MAPIStore
    {
        public FileStream PSTFile;
        public List<Dictionary<uint, object>> RootMessages = new List<Dictionary<uint, object>>();
    }

    public struct IMsgStore
    {
        internal IntPtr _handle;

        public unsafe int OpenRootFolder(IMAPIFolder** folderP)
        {
            *folderP = NativeModule.New<IMAPIFolder>(((MAPIStore)NativeModule.Get(_handle)).RootMessages);
            return MAPIGlobals.S_OK;
        }

        //Close the store's file
        public uint Release()
        {
            ((MAPIStore)NativeModule.Free(ref _handle)).PSTFile.Dispose();
            return 0;
        }
    }

    public struct IMAPIFolder
    {
        //GCHandle of the folder's list of saved messages
        internal IntPtr _handle;

        public unsafe int CreateMessage(IMessage** messageP)
        {
            *messageP = NativeModule.New<IMessage>(new MAPIMessage { Folder = (List<Dictionary<uint, object>>)NativeModule.Get(_handle) });
            return MAPIGlobals.S_OK;
        }

        public uint Release()
        {
            NativeModule.Free(ref _handle);
            return 0;
        }
    }

    //A message: its properties and the folder that it is saved in
    internal class MAPIMessage
    {
        public Dictionary<uint, object> Props = new Dictionary<uint, object>();
        public List<Dictionary<uint, object>> Folder;
    }

    public struct IMessage
    {
        internal IntPtr _handle;

        public int SetProp(uint propTag, object value)
        {
            ((MAPIMessage)NativeModule.Get(_handle)).Props[propTag] = value;
            return MAPIGlobals.S_OK;
        }

        //The property's value; null when it is not set
        public object GetProp(uint propTag)
        {
            object value;
            ((MAPIMessage)NativeModule.Get(_handle)).Props.TryGetValue(propTag, out value);
            return value;
        }

        //Save the message into its folder
        public int SaveChanges()
        {
            MAPIMessage message = (MAPIMessage)NativeModule.Get(_handle);
            if (!message.Folder.Contains(message.Props))
                message.Folder.Add(message.Props);
            return MAPIGlobals.S_OK;
        }

        public uint Release()
        {
            NativeModule.Free(ref _handle);
            return 0;
        }
    }
}
