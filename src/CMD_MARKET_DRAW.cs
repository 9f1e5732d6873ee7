/*
 * Handles message 1901 by passing the role and request arguments to the theme component's market
 * draw handler and returning its response.
 */
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// 扭蛋
	/// </summary>
	public class CMD_MARKET_DRAW : RoleCommand
	{
		public override ushort GetMsgID()
		{
			return 1901;
		}

		public override ETTask<DData> ProcessCommand(Role role, DData args)
		{
			return ThemeComponentSystem.CMD_MARKET_DRAW(SingleComponent<ThemeComponent>.Instance, role, args);
		}
	}
}
