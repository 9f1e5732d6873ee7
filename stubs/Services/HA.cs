// Stand-in for the HA analytics service: each event is written as one log line to standard error.
using System;
using ETModel;

namespace ETHotfix
{
    public static class HA
    {
        public static void LogMaze(Role role, int action, int battleLevel, int nodeIndex, int nodeType, int param1, int param2, int storey, int needBattle, int shopItemId, int unitId)
        {
            Console.Error.WriteLine($"[HA] maze guid={role.Guid} action={action} level={battleLevel} node={nodeIndex} type={nodeType} p1={param1} p2={param2} storey={storey} needBattle={needBattle} shop={shopItemId} unit={unitId}");
        }
    }
}
