/*
 * Keeps a role's board position, rolled die faces and rewarded tiles for the YummyDraw activity.
 * The two sets are plain HashSets switched by the Set methods, and the board length is the number
 * of YummyDrawPropConfig entries for this activity id.
 */
using System.Collections.Generic;

namespace ETModel
{
    // 美食大冒险：4面骰子不放回地掷（剩下的面都掷过或都走不下时重置），在棋盘上前进；走完一圈升一层
    public class YummyDraw : Theme
    {
        public int Level { get; set; } = 1;

        // 棋盘上的位置，0是起点
        public int ProgValue2 { get; set; }

        public HashSet<int> Diced { get; set; } = new HashSet<int>();

        public HashSet<int> TileBonused { get; set; } = new HashSet<int>();

        public bool IsDiced(int face)
        {
            return this.Diced.Contains(face);
        }

        public void SetDiced(int face, bool value)
        {
            _ = value ? this.Diced.Add(face) : this.Diced.Remove(face);
        }

        // 没掷过的面都掷过了，或都会走出棋盘
        public bool IsAllDiced()
        {
            // A face still counts as playable when it is unrolled and stays on the board. At 18 of
            // 20 cells with faces 1 and 2 rolled, faces 3 and 4 would overshoot, so this returns
            // true.
            int cellCount = YummyDrawPropConfigCategory.Instance.GetConfigs(this.ID).Count;
            for (int face = 1; face <= 4; face++)
            {
                if (!this.IsDiced(face) && this.ProgValue2 + face <= cellCount)
                {
                    return false;
                }
            }
            return true;
        }

        public void ResetDiced()
        {
            this.Diced.Clear();
        }

        public void SetTileBonused(int cellNo, bool value)
        {
            _ = value ? this.TileBonused.Add(cellNo) : this.TileBonused.Remove(cellNo);
        }

        public void ResetTileBonused(int cellCount)
        {
            // Only tile numbers 1 to cellCount are cleared. Any other numbers stay in the set.
            for (int no = 1; no <= cellCount; no++)
            {
                this.TileBonused.Remove(no);
            }
        }
    }
}
