/*
 * Holds the shared error code string that ThemeWelcomeBackSign returns for a sign-in day out of
 * range.
 */
namespace ETHotfix
{
    public static class PublicError
    {
        public const string Data_Error = "Data_Error";
    }
}
