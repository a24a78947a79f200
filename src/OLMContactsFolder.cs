/*
 * A contacts folder over one archive entry, which additionally owns a native data block and an XML
 * document. On explicit dispose both are released before the base cleanup unlinks the folder and
 * disposes its subtree. PrepareContent does nothing, so it never sets either pointer.
 */
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace CalviNix
{
    //OLMContactsFolder
    //19/09/2022
    internal class OLMContactsFolder : OLMAssetFolder
    {
        unsafe private OLMContactsFolderData* _dataP;
        unsafe private pugi.xml_document* _contactsXMLDocumentP;


        //Construct over an archive entry
        //12/14/2026
        unsafe public OLMContactsFolder(OLMArchiveEntry* archiveEntry, OLMArchiveStore ownerStore, OLMAssetFolder parentFolder, string overrideName, long contentCount, AssetFolderType folderType) : base(archiveEntry, ownerStore, parentFolder, overrideName, contentCount, folderType)
        {
        }


        //Dispose everything
        //19/09/2022
        unsafe private void DisposeAll()
        {
            //delete the XML doc
            pugi.xml_document* xdP = _contactsXMLDocumentP;
            // The destructor call and the delete run only for a non-null document. The field is
            // cleared either way, so a second pass skips this block.
            if (xdP != null)
            {
                NativeModule.pugi_xml_document___pugi_xml_document(xdP);
                NativeModule.delete(xdP);
            }
            _contactsXMLDocumentP = null;
            
            //finally delete container data
            NativeModule.delete(_dataP);
            // Clearing the field means a repeated DisposeAll hands null rather than the freed
            // block to delete.
            _dataP = null;
        }


        //Prepare content
        //19/09/2022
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
            if (bDisposing)
            {
                try
                {
                    // The base call sits in finally, so the base cleanup runs even if freeing the
                    // native memory throws.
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


    }//class OLMContactsFolder
}
