/*
 * A response counts as success when it is present and lacks the error key.
 */
using ETModel;

namespace ETHotfix
{
    public static class ErrType
    {
        public static bool IsSuccess(DData data)
        {
            return data != null && !data.Contains(ResponseUtil.ErrorKey);
        }
    }
}
