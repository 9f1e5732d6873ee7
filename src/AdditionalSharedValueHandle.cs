/*
 * Bridges behaviour-tree shared values and the blackboard for Fix64 and Fix3, picking the branch
 * by the type's name string. Setting copies a shared value's content into the blackboard under a
 * key. Creating wraps a plain value in a new shared value of the matching class. Any other type
 * logs an error; the setter then does nothing and the factory returns null.
 */
using System;
using NPBehave;

namespace ETHotfix
{
    public class AdditionalSharedValueHandle : ISharedValueHandle
    {
        public void SetTargetBlackboardUseBlackboardValue(ASharedValue blackboardValue, Blackboard blackboard, string key)
        {
            string name = blackboardValue.ValueType.ToString();
            switch (name)
            {
                case "Fix64":
                    {
                        var v = blackboardValue as SharedFix64;
                        // If the value is not actually a SharedFix64, the case falls through to
                        // break without setting anything or logging.
                        if (v != null)
                        {
                            blackboard.Set<Fix64>(key, v.GetValue());
                            return;
                        }
                    }
                    break;
                case "Fix3":
                    {
                        var v = blackboardValue as SharedFix3;
                        if (v != null)
                        {
                            blackboard.Set<Fix3>(key, v.GetValue());
                            return;
                        }
                    }
                    break;
                default:
                    Log.Error("SetTargetBlackboardUseBlackboardValue: " + blackboardValue.ValueType.ToString() + " not support!");
                    break;
            }
        }

        public ASharedValue AutoCreateBlackboardValueFromTValue<T>(T value)
        {
            string name = typeof(T).ToString();
            switch (name)
            {
                case "Fix64":
                    {
                        var v = new SharedFix64();
                        // The wrapper is filled through SharedValueHelper, and that call's result
                        // is returned.
                        return SharedValueHelper.SetValue(v, value);
                    }
                case "Fix3":
                    {
                        var v = new SharedFix3();
                        return SharedValueHelper.SetValue(v, value);
                    }
            }
            Log.Error("AutoCreateBlackboardValueFromTValue: " + name + " not support!");
            return null;
        }
    }
}
