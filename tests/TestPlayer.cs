/*
 * Loads the example save and dispatches commands to it the way a host would, turning each JSON
 * payload into DData before handing it to the role command dispatcher.
 */
using System.IO;
using ETHotfix;
using ETModel;
using Newtonsoft.Json;

namespace Tests
{
    /// <summary>
    /// 像宿主一样：从存档读玩家，按消息号执行命令
    /// </summary>
    public static class TestPlayer
    {
        public static Player Load()
        {
            return Player.Load(File.ReadAllText(Path.Combine(SolutionDir(), "examples/Host/player.json")));
        }

        public static DData Run(Player player, string command, string json = "{}")
        {
            return RoleCommandDispatcher.Handle(player, command, JsonConvert.DeserializeObject<DData>(json));
        }

        private static string SolutionDir()
        {
            string dir = System.AppContext.BaseDirectory;
            // Climbs parent directories from the test binary's folder until one holds Game.sln, so
            // the save path resolves however deep the output folder is.
            while (!File.Exists(Path.Combine(dir, "Game.sln")))
            {
                dir = Path.GetDirectoryName(dir);
            }
            return dir;
        }
    }
}
