/*
 * Treats a folder on disk as an MBOXAssetFolder, passing its path, name override, owner store and
 * parent straight to that base and adding no behaviour of its own.
 */
using CalviNix;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Security.Permissions;

namespace CalviNix
{
    internal class TBAssetFolder : MBOXAssetFolder
    {
        public TBAssetFolder(
          string folderDiskPath,
          string folderNameOverride,
          IAssetStore ownerStore,
          AssetFolderBase parentFolder)
          : base(folderDiskPath, folderNameOverride, ownerStore, parentFolder)
        {
        }
    }
}
