/*
 * String keys naming each selector kind: Common, None, Self, EnemyHero and Protect.
 */
namespace ETHotfix
{
    public class SelectorType
    {
        public static string Common = "Common";
        public static string None = "None";
        public static string Self = "Self";
        public static string EnemyHero = "EnemyHero";
        public static string Protect = "Protect";
    }
}
