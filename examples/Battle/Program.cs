/*
 * Command-line entry that reads a battle scene from the file named by the first argument, runs it,
 * and prints each returned key with its value serialized as JSON.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ETHotfix;
using Newtonsoft.Json;

namespace Battle
{
    /// <summary>
    /// 战斗引擎的技能部分：读场景，检查触发，释放技能，发场景里的事件，打印结果
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            BattleScene scene = new BattleScene(File.ReadAllText(args[0]));
            foreach (KeyValuePair<string, object> pair in scene.Run())
            {
                Console.WriteLine($"{pair.Key}: {JsonConvert.SerializeObject(pair.Value)}");
            }
        }
    }
}
