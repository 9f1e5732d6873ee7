/*
 * Config table of void clash boss rows, looked up by chapter id.
 */
namespace ETModel
{
    public class VoidClashBossConfigCategory : ConfigCategory<VoidClashBossConfigCategory, VoidClashBossConfig>
    {
    }
}
