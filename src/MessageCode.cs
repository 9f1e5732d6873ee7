/*
 * Shared response error codes; each value is its own name as a string, e.g. Data_Error from mail
 * claim-all.
 */
namespace ETHotfix
{
    public static class MessageCode
    {
        public const string Data_Error = "Data_Error";
        public const string NotEnough_Item = "NotEnough_Item";
        public const string NotEnough_Diamond = "NotEnough_Diamond";
        public const string Activity_Shopout = "Activity_Shopout";
        public const string Unlock_Function = "Unlock_Function";
    }
}
