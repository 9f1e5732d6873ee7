/*
 * Finds WelcomeBackConfig rows by Type, and also by Day for sign-in rows. Each lookup returns the
 * first match in GetAll order, or null when none matches.
 */
namespace ETModel
{
    public class WelcomeBackConfigCategory : ConfigCategory<WelcomeBackConfigCategory, WelcomeBackConfig>
    {
        public WelcomeBackConfig GetFirst()
        {
            return this.GetAll().Find(config => config.Type == 1);
        }

        public WelcomeBackConfig GetSign(int day)
        {
            return this.GetAll().Find(config => config.Type == 2 && config.Day == day);
        }

        public WelcomeBackConfig GetDaily()
        {
            return this.GetAll().Find(config => config.Type == 3);
        }
    }
}
