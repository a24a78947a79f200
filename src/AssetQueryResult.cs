/*
 * Pairs one asset with the number of units it counts for toward a folder's total, and owns that
 * asset: disposing the result disposes the asset too.
 */
using System;
using System.Runtime.InteropServices;

namespace CalviNix
{
    //AssetQueryResult
    //08/24/2022
    internal class AssetQueryResult : IAssetQueryResult, IDisposable
    {
        //Member assets
        protected IAsset _asset;

        //Member asset units.
        protected long _assetUnitSize;

        //Construct
        //08/24/2022
        public AssetQueryResult(IAsset asset, long unitSize)
        {
            _asset = asset;
            // The folders over EML and EMLX files pass 1 per message, matching the one they add
            // per file when counting.
            _assetUnitSize = unitSize;
        }

        //Dispose everything
        private void DisposeAll()
        {
            IDisposable d = _asset;
            if (d != null)
            {
                d.Dispose();
            }
            _asset = null;
        }

        public virtual IAsset Asset
        {
            get { return _asset; }
        }

        public virtual long AssetUnitSize
        {
            get { return _assetUnitSize; }
        }

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="bDisposing">True if being disposed, else finalizing</param>
        virtual protected void Dispose([MarshalAs(UnmanagedType.U1)] bool bDisposing)
        {
            if (bDisposing)
            {
                // Runs only on explicit disposal. The null check and the reset to null make a
                // second Dispose a no-op.
                _asset?.Dispose();
                _asset = null;
            }
            else
            {
                //Nothing
            }
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }


    }//class AssetQueryResult
}
