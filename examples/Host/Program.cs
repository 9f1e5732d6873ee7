/*
 * Runs a player's commands from standard input against a save file. The save at args[0] is loaded
 * once. Each non-blank line is split into a command name and optional JSON arguments and passed to
 * RoleCommandDispatcher.Handle, and each reply is printed as one JSON line. The save is written
 * back after input ends.
 */
using System;
using System.IO;
using ETHotfix;
using ETModel;
using Newtonsoft.Json;

namespace Host
{
    /// <summary>
    /// 服务器宿主：读存档，按行执行 "消息号或命令名 JSON参数"，每条回包打印为一行JSON，输入结束时写回存档
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            string path = args[0];
            Player player = Player.Load(File.ReadAllText(path));
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0)
                {
                    continue;
                }
                // A count of 2 splits only at the first space, so spaces inside the JSON survive:
                // "CMD_MARKET_DRAW {\"id\": 5, \"times\": 2}" gives the name and the whole JSON
                // object.
                string[] parts = line.Split(' ', 2);
                try
                {
                    DData request = parts.Length > 1 ? JsonConvert.DeserializeObject<DData>(parts[1]) : new DData();
                    DData response = RoleCommandDispatcher.Handle(player, parts[0], request);
                    // A null reply stands for a command name the dispatcher did not handle. It is
                    // printed as an error, and the loop goes on.
                    Console.WriteLine(JsonConvert.SerializeObject(response ?? new DData("error", $"unknown command {parts[0]}")));
                }
                catch (Exception e)
                {
                    // Any failure in parsing or handling is printed as an error line for that
                    // command alone, so later lines still run.
                    Console.WriteLine(JsonConvert.SerializeObject(new DData("error", e.GetBaseException().Message)));
                }
            }
            // The save is written only after stdin reaches its end, so work from a run that stops
            // earlier is not stored.
            File.WriteAllText(path, player.Save());
        }
    }
}
