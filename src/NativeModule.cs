using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices;
using CalviNix;

namespace CalviNix
{
    //NativeModule
    //The program's native module: allocation and release of the native-style types, the OLM
    //archive reader and the destroy functions. A struct that does work holds one GCHandle of the
    //managed object that does it; NativeModule.delete frees the struct's own memory.
    internal partial class NativeModule
    {
        //Allocate a struct around the object that does its work
        unsafe internal static T* New<T>(object target) where T : unmanaged
        {
            T* p = (T*)Marshal.AllocHGlobal(sizeof(T));
            *(IntPtr*)p = GCHandle.ToIntPtr(GCHandle.Alloc(target));
            return p;
        }

        //Get the object back from a struct's handle
        internal static object Get(IntPtr handle)
        {
            return GCHandle.FromIntPtr(handle).Target;
        }

        //Release a struct's handle; returns the object, for its owner to close
        internal static object Free(ref IntPtr handle)
        {
            GCHandle h = GCHandle.FromIntPtr(handle);
            object target = h.Target;
            h.Free();
            handle = IntPtr.Zero;
            return target;
        }

        //Free the memory of a struct; null does nothing
        unsafe internal static void delete(void* p)
        {
            if (p != null)
            {
                Marshal.FreeHGlobal((IntPtr)p);
            }
        }

        //Destroy functions of the structs that hold nothing
        unsafe internal static void DestroyAppointment(OLMAppointment* appointmentP)
        {
        }

        unsafe internal static void olm_delete_message(OLMEmailMessage* messageP)
        {
        }

        unsafe internal static void olm_delete_contact(OLMContact* contactP)
        {
        }

        unsafe internal static void CopyContainer(std.NativeContainer* containerP, std.NativeContainer* sourceP)
        {
        }

        unsafe internal static void DestroyContainer(std.NativeContainer* containerP)
        {
        }


        //A directory of an OLM archive: its name, its child directories (OLMArchiveEntry*) and its file names
        private class OLMArchiveDirectory
        {
            public string Name;
            public List<IntPtr> Children = new List<IntPtr>();
            public List<string> FileNames = new List<string>();
        }

        //The directory that an entry holds
        unsafe private static OLMArchiveDirectory DirectoryOf(OLMArchiveEntry* entryP)
        {
            return (OLMArchiveDirectory)Get(entryP->_handle);
        }

        //Open an OLM file, a ZIP archive; null when the file is missing or is no ZIP
        unsafe internal static OLMFileProxy* olm_open_assets_file(string olmFilePath)
        {
            if (!File.Exists(olmFilePath))
                return null;

            FileStream fileStream = File.OpenRead(olmFilePath);
            try
            {
                return New<OLMFileProxy>(new ZipArchive(fileStream, ZipArchiveMode.Read));
            }
            catch (InvalidDataException)
            {
                fileStream.Dispose();
                return null;
            }
        }

        //Close the archive of a proxy
        unsafe internal static void olm_close_assets_file(OLMFileProxy* proxyP)
        {
            ((ZipArchive)Free(ref proxyP->_handle)).Dispose();
        }

        //Read the directory tree of an archive; the root entry owns every entry below it
        unsafe internal static OLMArchiveEntry* olm_archive_read(OLMFileProxy* proxyP)
        {
            OLMArchiveEntry* rootP = New<OLMArchiveEntry>(new OLMArchiveDirectory());
            foreach (ZipArchiveEntry zipEntry in ((ZipArchive)Get(proxyP->_handle)).Entries)
            {
                // "a/b/c.xml" gives directories a and a/b and the file c.xml; "a/b/" only directories.
                string[] names = zipEntry.FullName.Split('/');
                OLMArchiveEntry* entryP = rootP;
                for (int a = 0; a < names.Length - 1; a++)
                {
                    OLMArchiveEntry* childP = olm_entry_find_child(entryP, names[a]);
                    if (childP == null)
                    {
                        OLMArchiveDirectory child = new OLMArchiveDirectory();
                        child.Name = names[a];
                        childP = New<OLMArchiveEntry>(child);
                        DirectoryOf(entryP).Children.Add((IntPtr)childP);
                    }
                    entryP = childP;
                }
                if (names[names.Length - 1].Length > 0)
                {
                    DirectoryOf(entryP).FileNames.Add(names[names.Length - 1]);
                }
            }
            return rootP;
        }

        //Release the tree below an entry and the entry's own handle; the entry's memory stays for delete
        unsafe internal static void olm_archive_free(OLMArchiveEntry* entryP)
        {
            foreach (IntPtr childP in ((OLMArchiveDirectory)Free(ref entryP->_handle)).Children)
            {
                olm_archive_free((OLMArchiveEntry*)childP);
                delete((void*)childP);
            }
        }

        unsafe internal static string olm_entry_name(OLMArchiveEntry* entryP)
        {
            return DirectoryOf(entryP).Name;
        }

        unsafe internal static int olm_entry_child_count(OLMArchiveEntry* entryP)
        {
            return DirectoryOf(entryP).Children.Count;
        }

        unsafe internal static OLMArchiveEntry* olm_entry_child(OLMArchiveEntry* entryP, int index)
        {
            return (OLMArchiveEntry*)DirectoryOf(entryP).Children[index];
        }

        //The child directory of that name; null when there is none
        unsafe internal static OLMArchiveEntry* olm_entry_find_child(OLMArchiveEntry* entryP, string name)
        {
            int count = olm_entry_child_count(entryP);
            for (int a = 0; a < count; a++)
            {
                OLMArchiveEntry* childP = olm_entry_child(entryP, a);
                if (olm_entry_name(childP) == name)
                    return childP;
            }
            return null;
        }

        unsafe internal static bool olm_entry_has_file(OLMArchiveEntry* entryP, string fileName)
        {
            return DirectoryOf(entryP).FileNames.Contains(fileName);
        }
    }

    //A directory of an OLM archive
    internal struct OLMArchiveEntry
    {
        internal IntPtr _handle;
    }

    //An opened OLM archive
    internal struct OLMFileProxy
    {
        internal IntPtr _handle;
    }

    //Native types that nothing fills or reads yet
    public struct NativeByteStream
    {
    }

    internal struct OLMEmailMessage
    {
    }

    internal struct OLMContact
    {
    }

    internal struct OLMAppointment
    {
    }

    internal struct OLMEmailFolderData
    {
    }

    internal struct OLMContactsFolderData
    {
    }

    internal struct OLMCalendarFolderData
    {
    }
}

namespace std
{
    //Native file stream, over a FileStream
    internal struct fstream
    {
        internal IntPtr _handle;

        //Open a file for reading
        unsafe public static fstream* open(string filePath)
        {
            return NativeModule.New<fstream>(File.OpenRead(filePath));
        }

        //Close the file; the struct's memory stays for delete
        unsafe public static void close(fstream* streamP)
        {
            ((FileStream)NativeModule.Free(ref streamP->_handle)).Dispose();
        }

        //The next line, its '\n' included; null at the end of the file
        public byte[] getline()
        {
            FileStream stream = (FileStream)NativeModule.Get(_handle);
            MemoryStream line = new MemoryStream();
            int b;
            while ((b = stream.ReadByte()) >= 0)
            {
                line.WriteByte((byte)b);
                if (b == '\n')
                    break;
            }
            return (line.Length > 0) ? line.ToArray() : null;
        }

        public long tellg()
        {
            return ((FileStream)NativeModule.Get(_handle)).Position;
        }

        public void seekg(long position)
        {
            ((FileStream)NativeModule.Get(_handle)).Position = position;
        }
    }

    //Native container, that nothing fills yet
    internal struct NativeContainer
    {
    }
}
