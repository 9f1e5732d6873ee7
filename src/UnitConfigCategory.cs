/*
 * Config table of unit rows, looked up by config id.
 */
namespace ETModel
{
    public class UnitConfigCategory : ConfigCategory<UnitConfigCategory, UnitConfig>
    {
    }
}
