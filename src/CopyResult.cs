namespace CalviNix
{
    /// <summary>
    /// Wrapper to return results of a copy operation.
    /// </summary>
    public class CopyResult
    {
        /// <summary>
        /// The code for sucessful/unsucessfull execution
        /// </summary>
        public OperationResultCode Code;

        /// <summary>
        /// Accumulative successful asset count
        /// </summary>
        public int SuccessAssetCount;

        /// <summary>
        /// Accumulative fail asset "count" or rather "amount".
        /// </summary>
        public int FailAssetCount;                

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="successCount">Cumulative number of successful items</param>
        /// <param name="failCount">Cumulative number of failed items</param>
        /// <param name="code">Result</param>
        public CopyResult(int successCount, int failCount, OperationResultCode code)
        {
            // The counts are stored exactly as given; nothing here checks that they are
            // non-negative or that they agree with Code, so callers must pass consistent values.
            SuccessAssetCount = successCount;
            FailAssetCount = failCount;
            Code = code;
        }

    }//class CopyResult
}
