/*
 * A calendar folder over one archive entry. On top of the base it owns a native data block and an
 * XML document, and frees both on explicit dispose before the base folder cleanup runs.
 * PrepareContent leaves both pointers untouched.
 */
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace CalviNix
{
    //OLMCalendarFolder
    //23/08/2022
    internal class OLMCalendarFolder : OLMAssetFolder
    {
        unsafe private OLMCalendarFolderData* _dataP;
        unsafe private pugi.xml_document* _calendarXMLDocumentP;


        //Construct over an archive entry
        //12/14/2026
        unsafe public OLMCalendarFolder(OLMArchiveEntry* archiveEntry, OLMArchiveStore ownerStore, OLMAssetFolder parentFolder, string overrideName, long contentCount, AssetFolderType folderType) : base(archiveEntry, ownerStore, parentFolder, overrideName, contentCount, folderType)
        {
        }


        //Dispose everything
        //23/08/2022
        unsafe private void DisposeAll()
        {
            // The document is read into a local, destroyed and deleted, and then the field is
            // cleared, so a repeated DisposeAll skips it.
            pugi.xml_document * xdP = _calendarXMLDocumentP;
            if (xdP != null)
            {
                NativeModule.pugi_xml_document___pugi_xml_document(xdP);
                NativeModule.delete(xdP);
            }
            _calendarXMLDocumentP = null;

            //release my data
            NativeModule.delete(_dataP);
            // After this the field is null, so a repeated DisposeAll hands null rather than the
            // freed block to delete.
            _dataP = null;

        }


        //Prepare content
        //08/23/2022
        public override void PrepareContent()
        {
        }



        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="bDisposing">True if being disposed, else finalizing</param>
        [HandleProcessCorruptedStateExceptions]
        override protected void Dispose([MarshalAs(UnmanagedType.U1)] bool bDisposing)
        {
            // Native memory is released only on explicit disposal; the finalizer path goes
            // straight to the base.
            if (bDisposing)
            {
                try
                {
                    DisposeAll();
                }
                finally
                {
                    //release base class
                    base.Dispose(true);
                }
            }
            else
            {
                //call base cleanup
                base.Dispose(false);
            }
        }

    }//class OLMCalendarFolder
}
