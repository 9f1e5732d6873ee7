/*
 * Config table of activity rows, looked up by id.
 */
namespace ETModel
{
    public class ThemesConfigCategory : ConfigCategory<ThemesConfigCategory, ThemesConfig>
    {
    }
}
