/*
 * Handles message 1903 by forwarding the role and request arguments to the theme component's
 * market exchange handler and returning its result.
 */
using ETModel;
namespace ETHotfix
{
	/// <summary>
	/// 交换物
	/// </summary>
	public class CMD_MARKET_EXCHANGE : RoleCommand
	{
		public override ushort GetMsgID()
		{
			return 1903;
		}

		public override ETTask<DData> ProcessCommand(Role role, DData args)
		{
			return ThemeComponentSystem.CMD_MARKET_EXCHANGE(SingleComponent<ThemeComponent>.Instance, role, args);
		}
	}
}
