/*
 * Builds a tree of email folders from a native archive entry. Preparing content walks the entry's
 * child directories and skips the attachments directory. It constructs a folder for each remaining
 * child, with this folder as parent, and prepares it at once, so preparation recurses down the
 * whole tree. Disposal frees the native data block before the base class disposes.
 */
using CalviNix;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security.Permissions;

[assembly: AssemblyVersion("1.0.5010.32451")]
namespace CalviNix
{
    internal class OLMEmailFolder : OLMAssetFolder
    {
         /// <summary>
         /// Native data block that ReleaseData frees on disposal and then sets to null, so no stale
         /// pointer remains.
         /// </summary>
         unsafe OLMEmailFolderData* _dataP;

        public unsafe OLMEmailFolder(OLMArchiveEntry* archiveEntry, OLMArchiveStore ownerStore, OLMAssetFolder parentFolder, string overrideName, long contentCount, AssetFolderType folderType)
          : base(archiveEntry, ownerStore, parentFolder, overrideName, contentCount, folderType)
        {
        }

        /// <summary>
        /// An email folder for each child directory of this folder's entry but the attachments
        /// directory, each prepared in turn.
        /// </summary>
        private unsafe void PrepareSubFolders()
        {
            // The count is read once, so the loop visits indexes 0 through count-1 of the children
            // present at that moment.
            int count = NativeModule.olm_entry_child_count(this._olmArchiveEntryP);
            for (int index = 0; index < count; ++index)
            {
                OLMArchiveEntry* entryP = NativeModule.olm_entry_child(this._olmArchiveEntryP, index);
                string entryName = NativeModule.olm_entry_name(entryP);
                // The name comparison is exact and case-sensitive, so only a child named exactly
                // this is skipped.
                if (entryName != "com.microsoft.__Attachments")
                    new OLMEmailFolder(entryP, (OLMArchiveStore) this._ownerStore, this, entryName, 0L, AssetFolderType.kAssetFolderTypeEmail).PrepareContent();
            }
        }

        private unsafe void ReleaseData()
        {
            NativeModule.delete(this._dataP);
            this._dataP = null;
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool bDisposing)
        {
            // With bDisposing true, the return leaves before the call to base.Dispose(false). The
            // finally still runs base.Dispose(true), even if ReleaseData throws.
            if (bDisposing)
            {
                try
                {
                    this.ReleaseData();
                    return;
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            base.Dispose(false);
        }

        public override void PrepareContent()
        {
            this.PrepareSubFolders();
        }
    }
}
