/*
 * Handles the market activity commands. Two draw commands share MarketDraw. A token command turns
 * a market currency into the activity item, and an exchange command trades configured items for
 * others under a per-entry limit kept in MarketTheme.Exchanged. Each command reads id and its
 * other arguments from args and looks up the role's MarketTheme by that id. It returns a
 * CommonError reply when the activity is closed, an argument is not positive or invalid, a limit
 * is reached, or items are short. Only after all checks pass does it spend and grant through the
 * role and answer with role.ExportBonus().
 */
using ETModel;
using System;
using System.Collections.Generic;

namespace ETHotfix
{
    public static partial class ThemeComponentSystem
    {
        public static async ETTask<DData> CMD_MARKET_DRAW(this ThemeComponent self, Role role, DData args)
        {
            // The plain draw uses the normal pool and one activity item per draw.
            return MarketDraw(role, args, false);
        }

        public static async ETTask<DData> CMD_MARKET_STARDRAW(this ThemeComponent self, Role role, DData args)
        {
            // The star draw uses the star pool and StarCost items per draw.
            return MarketDraw(role, args, true);
        }

        public static async ETTask<DData> CMD_MARKET_CHANGETOKEN(this ThemeComponent self, Role role, DData args)
        {
            int id = args.QueryInt("id");
            int num = args.QueryInt("num");
            var theme = role.GetTheme<MarketTheme>(id);
            if (theme == null || !theme.IsOpening())
            {
                return ResponseUtil.CommonError(ActivityError.Activity_Over);
            }
            if (num <= 0)
            {
                return ResponseUtil.CommonError(PublicError.Data_Error);
            }
            var config = theme.GetConfig();
            var market = MarketConfigCategory.Instance.Get(id);
            // The market row shares the activity id. num currency buys num * Rate activity items,
            // so 3 currency at Rate 10 gives 30.
            if (role.GetItemNum(market.Currency) < num)
            {
                return ResponseUtil.CommonError(MessageCode.NotEnough_Item);
            }
            role.Cost(market.Currency, num, config.Name);
            role.GiveBonus(config.GetItem(), num * market.Rate, config.Name);
            return role.ExportBonus();
        }

        public static async ETTask<DData> CMD_MARKET_EXCHANGE(this ThemeComponent self, Role role, DData args)
        {
            int id = args.QueryInt("id");
            int no = args.QueryInt("no");
            int num = args.QueryInt("num");
            var theme = role.GetTheme<MarketTheme>(id);
            if (theme == null || !theme.IsOpening())
            {
                return ResponseUtil.CommonError(ActivityError.Activity_Over);
            }
            var exchange = MarketExchangeConfigCategory.Instance.Get(no);
            if (num <= 0 || exchange == null)
            {
                return ResponseUtil.CommonError(PublicError.Data_Error);
            }
            // A number never exchanged reads as 0 through TryGetValue.
            theme.Exchanged.TryGetValue(no, out int exchanged);
            // With 2 already exchanged, a limit of 5 and num 4, the total would be 6 > 5, so the
            // request is refused.
            if (exchanged + num > exchange.Limit)
            {
                return ResponseUtil.CommonError(MessageCode.Activity_Shopout);
            }
            // All costs are checked before any is spent, so a shortfall in a later item leaves the
            // inventory untouched. The long product keeps the comparison from overflowing.
            for (int i = 0; i < exchange.CostItems.Length; i++)
            {
                if (role.GetItemNum(exchange.CostItems[i]) < (long)exchange.CostNums[i] * num)
                {
                    return ResponseUtil.CommonError(MessageCode.NotEnough_Item);
                }
            }

            var config = theme.GetConfig();
            for (int i = 0; i < exchange.CostItems.Length; i++)
            {
                role.Cost(exchange.CostItems[i], exchange.CostNums[i] * num, config.Name);
            }
            for (int i = 0; i < exchange.Items.Length; i++)
            {
                role.GiveBonus(exchange.Items[i], exchange.Nums[i] * num, config.Name);
            }
            // The count is stored only after the costs and grants are done.
            theme.Exchanged[no] = exchanged + num;
            return role.ExportBonus();
        }

        /// <summary>
        /// 扭蛋：每次花代币，按权重从奖池抽一个奖励
        /// </summary>
        private static DData MarketDraw(Role role, DData args, bool star)
        {
            int id = args.QueryInt("id");
            int times = args.QueryInt("times");
            var theme = role.GetTheme<MarketTheme>(id);
            if (theme == null || !theme.IsOpening())
            {
                return ResponseUtil.CommonError(ActivityError.Activity_Over);
            }
            if (times <= 0)
            {
                return ResponseUtil.CommonError(PublicError.Data_Error);
            }
            var config = theme.GetConfig();
            var market = MarketConfigCategory.Instance.Get(id);
            // The total cost is taken before drawing: 10 star draws at StarCost 5 cost 50 items.
            // The long product keeps the comparison from overflowing.
            long cost = (star ? market.StarCost : 1) * (long)times;
            if (role.GetItemNum(config.GetItem()) < cost)
            {
                return ResponseUtil.CommonError(MessageCode.NotEnough_Item);
            }
            role.CostItem(config.GetItem(), (int)cost, config.Name, true);

            // Items, Nums and Weights are parallel arrays. The index chosen from the weights picks
            // the reward and its amount.
            int[] items = star ? market.StarItems : market.Items;
            int[] nums = star ? market.StarNums : market.Nums;
            int[] weights = star ? market.StarWeights : market.Weights;
            for (int i = 0; i < times; i++)
            {
                // Each draw is a separate weighted pick, so the same reward can come up more than
                // once in one call.
                int index = RandomX.I.Select(weights);
                role.GiveBonus(items[index], nums[index], config.Name);
            }
            return role.ExportBonus();
        }
    }
}
