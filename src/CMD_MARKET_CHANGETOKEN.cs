/*
 * Routes message 1902 to ThemeComponentSystem.CMD_MARKET_CHANGETOKEN with the shared
 * ThemeComponent, the calling role and its arguments.
 */
using ETModel;
namespace ETHotfix
{
	public class CMD_MARKET_CHANGETOKEN : RoleCommand
	{
		public override ushort GetMsgID()
		{
			return 1902;
		}

		public override ETTask<DData> ProcessCommand(Role role, DData args)
		{
			return ThemeComponentSystem.CMD_MARKET_CHANGETOKEN(SingleComponent<ThemeComponent>.Instance, role, args);
		}
	}
}
