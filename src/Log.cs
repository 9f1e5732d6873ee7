/*
 * Error logging: the model-layer Log writes prefixed lines to standard error, and the hotfix-layer
 * Log forwards to it.
 */
using System;

namespace ETModel
{
    public static class Log
    {
        public static void Error(string msg)
        {
            Console.Error.WriteLine($"[error] {msg}");
        }
    }
}

namespace ETHotfix
{
    /// <summary>
    /// 热更层的日志，转给ETModel.Log（热更文件不引用ETModel时用这个）
    /// </summary>
    public static class Log
    {
        public static void Error(string msg)
        {
            ETModel.Log.Error(msg);
        }
    }
}
