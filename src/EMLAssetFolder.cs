using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace CalviNix
{
    //EMLAssetFolder;
    //Represents a container tree of EML files
    //08/19/2022
    internal class EMLAssetFolder : AssetFolderBase
    {
        //External EML enumerator
        protected IEnumerator<string> _emlEnumerator;

        //Construct with disk folder
        //08/19/2022
        public EMLAssetFolder(string folderDiskPath, IAssetStore ownerStore, AssetFolderBase parentFolder) : base(0, Path.GetFileName(folderDiskPath), folderDiskPath, ownerStore, parentFolder)
        {
            // The type is always email, even when the directory is missing. The name is the full
            // last path segment, extension included.
            bool bCanFinalize = false;

            try
            {
                //Null out an enumerators
                _emlEnumerator = null;

                //If we are here, we are good
                //Set is as "email/message" type
                _folderType = AssetFolderType.kAssetFolderTypeEmail;                
                bCanFinalize = true;
            }
            finally
            {
                if (!bCanFinalize)
                    base.Dispose(true);
            }
        }


        //Dispose the things
        //08/19/2022
        private void DisposeAll()
        {
            //release the file enumerator and its directory handle
            if (_emlEnumerator != null)
                _emlEnumerator.Dispose();
            _emlEnumerator = null;
        }


        //Query all asset units for this asset
        //08/19/2022
        public override long QueryTotalAssetUnits()
        {
            return this._contentCount;
        }


        //Query next asset 
        //08/24/2022
        public override IAssetQueryResult QueryAsset()
        {
            //external enumerator
            if (_emlEnumerator == null)
                _emlEnumerator = System.IO.Directory.EnumerateFiles(_folderDiskPath, "*.eml", System.IO.SearchOption.TopDirectoryOnly).GetEnumerator();

            // Runs at most once, returning the next matching file or falling through to null. A
            // missing directory has already thrown above, unlike in PrepareContent.
            while (true)
            {
                // The enumerator persists between calls, so each call returns the next file.
                string filePath = (_emlEnumerator.MoveNext()) ? _emlEnumerator.Current : null; 
                string fileName;

                //look for the next eml file
                while (true)
                {
                    if (filePath == null)
                        break; //no more files
                    fileName = Path.GetFileName(filePath);

                    // Uses the same filter PrepareContent counts with, so the count and the query
                    // agree.
                    if (!fileName.StartsWith("._") && Path.GetExtension(fileName).Equals(".eml", System.StringComparison.InvariantCultureIgnoreCase))
                    {
                        break; //this one                        
                    }
                    else
                    {
                        filePath = (_emlEnumerator.MoveNext()) ? _emlEnumerator.Current : null; 
                    }
                }

                if (filePath != null)
                {
                    //return query
                    return new AssetQueryResult(new EMLEmailAsset(filePath), 1L);
                }

                //exit
                break;
            }

            // The enumerator is kept at its end, so later calls keep returning null until
            // ResetQuery.
            return null;
        }


        //Reset current query 
        //08/23/2022
        public override void ResetQuery()
        {
            // The next QueryAsset lists the directory afresh.
            DisposeAll();
        }


        //Prepare content
        //08/25/2022
        public override void PrepareContent()
        {
            // Any failure, such as a missing or unreadable directory, is swallowed and leaves the
            // count as it was.
            try
            {
                ///Count EMLs
                string[] emlFilePaths = Directory.GetFiles(_folderDiskPath, "*.eml", System.IO.SearchOption.TopDirectoryOnly);

                //iterate all emls
                int a = 0;
                // The count is added to, not reset, so a second call counts every file again.
                while (a < emlFilePaths.Length)
                {
                    //next item
                    string emlFilePath = emlFilePaths[a];                    
                    string fileName = Path.GetFileName(emlFilePath);
                    if (fileName.StartsWith("._"))
                    {
                        //ignore
                    }
                    else if (Path.GetExtension(fileName).Equals(".eml", System.StringComparison.InvariantCultureIgnoreCase))
                    {                        
                        //add file
                        _contentCount += 1;
                    }
                    a++;
                }
            }
            catch(Exception)
            {
            }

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



    }//class EMLAssetFolder
}
