/*
 * Error code strings for activity requests; each constant's value equals its own name.
 */
namespace ETHotfix
{
    public static class ActivityError
    {
        public const string Activity_Over = "Activity_Over";
        public const string Activity_Bonused = "Activity_Bonused";
        public const string Activity_Times = "Activity_Times";
    }
}
