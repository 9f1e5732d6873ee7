/*
 * Node dictionary keyed by index strings; lookups take a string or an int and return null instead
 * of throwing when absent.
 */
using System.Collections.Generic;

namespace ETModel
{
    /// <summary>
    /// 迷宫的点：序号 => 点
    /// </summary>
    public class MazeNodeContainer : Dictionary<string, MazeNodeEns>
    {
        public MazeNodeEns GetNode(string index)
        {
            return index != null && this.TryGetValue(index, out MazeNodeEns node) ? node : null;
        }

        public MazeNodeEns GetNode(int index)
        {
            return this.GetNode(index.ToString());
        }
    }
}
