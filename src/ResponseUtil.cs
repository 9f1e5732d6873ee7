/*
 * Builds response records: a fresh empty one for success, or one holding an error code under the
 * key "err".
 */
using ETModel;

namespace ETHotfix
{
    public static class ResponseUtil
    {
        public const string ErrorKey = "err";

        /// <summary>
        /// 成功的空回包，每次新建
        /// </summary>
        public static DData Success => new DData();

        public static DData CommonError(string code)
        {
            return new DData(ErrorKey, code);
        }
    }
}
