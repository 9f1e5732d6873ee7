/*
 * Builds one table from command keys to handlers when the class is first used. It adds every
 * concrete RoleCommand in the same assembly, plus public static CMD_ methods of
 * ThemeComponentSystem. Handle looks a key up, clears pending bonus output, runs the handler and
 * returns its result.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ETModel;

namespace ETHotfix
{
    /// <summary>
    /// 命令分发：按消息号或类名找到RoleCommand；没有RoleCommand的ThemeComponentSystem命令按方法名调用
    /// </summary>
    public static class RoleCommandDispatcher
    {
        /// <summary>
        /// Keys are message id strings, RoleCommand class names and CMD_ method names. All three
        /// share one namespace, so a later entry with the same key replaces an earlier one.
        /// </summary>
        private static readonly Dictionary<string, Func<Player, DData, ETTask<DData>>> handlers = Register();

        private static Dictionary<string, Func<Player, DData, ETTask<DData>>> Register()
        {
            Dictionary<string, Func<Player, DData, ETTask<DData>>> result = new Dictionary<string, Func<Player, DData, ETTask<DData>>>();
            Assembly assembly = typeof(RoleCommand).Assembly;
            foreach (Type type in assembly.GetTypes())
            {
                if (type.IsAbstract || !type.IsSubclassOf(typeof(RoleCommand)))
                {
                    continue;
                }
                // One instance per command type is created here and reused for every call. Each
                // type needs a public parameterless constructor.
                RoleCommand command = (RoleCommand)Activator.CreateInstance(type);
                result[command.GetMsgID().ToString()] = command.ProcessCommand;
                // Registering the class name too lets a command be called either by number or by
                // name.
                result[type.Name] = command.ProcessCommand;
            }
            // If the type is absent, system is null and the loop below runs over an empty array.
            Type system = assembly.GetType("ETHotfix.ThemeComponentSystem");
            foreach (MethodInfo method in system?.GetMethods(BindingFlags.Public | BindingFlags.Static) ?? Array.Empty<MethodInfo>())
            {
                ParameterInfo[] parameters = method.GetParameters();
                // A method is skipped unless its name starts with CMD_, no command class already
                // took that name, and it has exactly three parameters.
                if (!method.Name.StartsWith("CMD_") || result.ContainsKey(method.Name) || parameters.Length != 3)
                {
                    continue;
                }
                // The first parameter's type picks the singleton. Example: CMD_X(SomeComponent c,
                // Role r, DData a) binds SingleComponent<SomeComponent>.Instance once, here. A
                // type failing that class's class/new() constraint makes MakeGenericType throw.
                object component = typeof(SingleComponent<>).MakeGenericType(parameters[0].ParameterType).GetProperty("Instance").GetValue(null);
                // Invoked as (component, role, args), and the returned object is cast to
                // ETTask<DData>.
                result[method.Name] = (player, args) => (ETTask<DData>)method.Invoke(null, new[] { component, player.Role, args });
            }
            return result;
        }

        /// <summary>
        /// 执行一条命令，未知命令返回null
        /// </summary>
        public static DData Handle(Player player, string command, DData args)
        {
            if (!handlers.TryGetValue(command, out var handler))
            {
                return null;
            }
            // 每条命令的回复只带它自己发的奖励
            player.Role.ExportBonus();
            // The task's result is read with GetResult, so Handle returns plain data rather than a
            // task.
            return handler(player, args).GetResult();
        }
    }
}
