// Stand-in for the battle engine: reads a unit's attribute by value type.
using ETModel;

namespace ETHotfix
{
    public class UnitHelper
    {
        public Fix64 GetRealValue(UnitData unitData, int valueType)
        {
            switch ((RealValueType)valueType)
            {
                case RealValueType.MainCurrHp:
                    return unitData.Hp;
                case RealValueType.MainAttack:
                    return unitData.Attack;
            }
            return unitData.BattleData.QueryFix64(valueType.ToString());
        }
    }
}
