// Stand-in for the battle server: resolves a fight by one plain rule, the team's power against the boss's power
// (VoidClashBossConfig of the chapter, times the level); keeps the log as the player's battle db.
using System;
using ETModel;

namespace ETHotfix
{
    public static class BattleHelper
    {
        // 直接出结果：成功时返回null并把战斗记录填进response
        public static ETTask<DData> StartJumpBattle(BattleType type, Player player, DData args, DData response)
        {
            DData log = Fight(type, player, args);
            if (!ErrType.IsSuccess(log))
            {
                return ETTask<DData>.FromResult(log);
            }
            player.GetBattle(type).Db = log;
            foreach (var pair in log)
            {
                response.Set(pair.Key, pair.Value);
            }
            return ETTask<DData>.FromResult(null);
        }

        // 客户端打完上报的战斗，按同样的规则复算出记录
        public static ETTask<DData> QueryBattle(BattleType type, Player player, DData args)
        {
            return ETTask<DData>.FromResult(Fight(type, player, args));
        }

        private static DData Fight(BattleType type, Player player, DData args)
        {
            PlayerBattle battle = player.GetBattle(type);
            if (battle == null || battle.Seed != args.QueryLong("seed"))
            {
                return ResponseUtil.CommonError(BattleError.Battle_NotMatch);
            }
            VoidClashBossConfig boss = VoidClashBossConfigCategory.Instance.Get(args.QueryInt("chapter"));
            if (boss == null)
            {
                return ResponseUtil.CommonError(PublicError.Data_Error);
            }
            long power = player.GetTeam(battle.Team)?.GetPower() ?? 0;
            long bossPower = boss.Power * args.QueryInt("lv");
            // 积分是打掉首领的战力/100
            return new DData("iswin", power >= bossPower, "power", power, "bossPower", bossPower, "score", (int)(Math.Min(power, bossPower) / 100));
        }
    }
}
