namespace CalviNix
{
  internal partial class PSTMAPIAssetFolder
  {
    /// <summary>
    /// Releases the MAPI folder; the session belongs to the store and stays.
    /// </summary>
    private unsafe void ReleaseFolder()
    {
      IMAPIFolder* folderP = this._mapiFolderP;
      if (folderP != null)
      {
        folderP->Release();
        NativeModule.delete(folderP);
      }
      this._mapiFolderP = null;
    }
  }
}
