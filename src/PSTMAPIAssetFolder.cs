/*
 * Wraps native containers and a MAPI folder for a PST store. The buffer struct forwards copy and
 * destroy to NativeModule's container routines through a pointer cast. PSTMAPIAssetFolder keeps
 * the session and folder pointers it is given and reports the content count the base holds. It
 * returns no query result and prepares nothing. Its disposal releases the folder before base
 * disposal, and the mutable subclass adds no state and disposes through the same chain.
 */
using CalviNix;
using Microsoft.VisualC;
using std;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security.Permissions;

namespace std
{
  /// <summary>
  /// The layout fixes the struct at 32 bytes, wider than its one 8-byte field, so a pointer to it
  /// spans the full size given to the container routines.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Size = 32), NativeCppClass, MiscellaneousBits(64), DebugInfoInPDB]
  internal struct NativeBuffer
  {
    private long _value;

    [SpecialName]
    public static unsafe void CopyFrom(NativeBuffer* bufferP, NativeBuffer* sourceP)
    {
      // Both pointers are reinterpreted as NativeContainer, so the copy acts on the raw 32-byte
      // block, not on the declared field.
      NativeModule.CopyContainer((NativeContainer*) bufferP, (NativeContainer*) sourceP);
    }

    [SpecialName]
    public static unsafe void Destroy(NativeBuffer* bufferP)
    {
      NativeModule.DestroyContainer((NativeContainer*) bufferP);
    }
  }

  [DebugInfoInPDB, MiscellaneousBits(64), NativeCppClass]
  internal struct NativeRecord
  {
    [SpecialName]
    public static unsafe void CopyRecord(NativeRecord* recordP, NativeRecord* sourceP)
    {
    }
  }

  [MiscellaneousBits(64), DebugInfoInPDB, NativeCppClass]
  internal struct NativeSlot
  {
    [SpecialName]
    public static unsafe void CopySlot(NativeSlot* slotP, NativeSlot* sourceP)
    {
    }
  }

  [MiscellaneousBits(64), NativeCppClass, DebugInfoInPDB]
  internal struct NativeValue
  {
    [SpecialName]
    public static unsafe void CopyValue(NativeValue* valueP, NativeValue* sourceP)
    {
    }
  }
}

namespace CalviNix
{
  internal partial class PSTMAPIAssetFolder : AssetFolderBase
  {
    protected unsafe IMAPIFolder* _mapiFolderP;
    protected unsafe IMAPISession* _mapiSessionP;

    public unsafe PSTMAPIAssetFolder(IMAPISession* mapiSession, IMAPIFolder* mapiFolder, string folderName, AssetFolderType folderType, IAssetStore ownerStore, AssetFolderBase parentFolder)
      : base(0, folderName, null, ownerStore, parentFolder)
    {
      // bCanFinalize stays false if an assignment throws, so the finally disposes the partly
      // built base before the exception leaves the constructor.
      bool bCanFinalize = false;
      try
      {
        this._folderType = folderType;
        this._mapiFolderP = mapiFolder;
        this._mapiSessionP = mapiSession;
        bCanFinalize = true;
      }
      finally
      {
        if (!bCanFinalize)
          base.Dispose(true);
      }
    }

    /// <summary>
    /// Returns whatever count the base holds, because PrepareContent here adds nothing to it.
    /// </summary>
    public override long QueryTotalAssetUnits() => this._contentCount;

    /// <summary>
    /// Always null, so callers must treat a null result as no asset.
    /// </summary>
    public override IAssetQueryResult QueryAsset() => null;

    public override void ResetQuery()
    {
    }

    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool bDisposing)
    {
      // The folder is released first, and the finally guarantees base.Dispose(true) runs even if
      // ReleaseFolder throws.
      if (bDisposing)
      {
        try
        {
          this.ReleaseFolder();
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
    }
  }

  internal class PSTMAPIAssetFolderMutable : PSTMAPIAssetFolder
  {
    public unsafe PSTMAPIAssetFolderMutable(
      IMAPISession* mapiSession,
      IMAPIFolder* mapiFolder,
      string folderName,
      AssetFolderType folderType,
      IAssetStore ownerStore,
      AssetFolderBase parentFolder)
      : base(mapiSession, mapiFolder, folderName, folderType, ownerStore, parentFolder)
    {
    }

    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool bDisposing)
    {
      // The try returns at once, so disposing only runs the finally. That calls
      // PSTMAPIAssetFolder's Dispose(true), which releases the folder.
      if (bDisposing)
      {
        try
        {
          return;
        }
        finally
        {
          base.Dispose(true);
        }
      }
      base.Dispose(false);
    }
  }
}
