/*
 * Wraps a Fix64 as a behaviour-tree shared value that serializes through one float field and
 * rebuilds the Fix64 from it after deserialization. Equality and hashing use the held value and
 * require the same runtime type. The ordering operators compare the held values directly.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using NPBehave;

namespace ETHotfix
{
    [Serializable]
    public class SharedFix64 : ASharedValueBase<Fix64>, IEquatable<SharedFix64>
    {
        public override Type ValueType {
            get { return typeof(Fix64); }
        }

        /// <summary>
        /// The saved form of the value. OnBeforeSerialize leaves it unchanged, and Value is set
        /// from it on deserialization.
        /// </summary>
        [JsonProperty]
        float m_Fix64Value;

        public void OnBeforeSerialize()
        {
        }

        public void OnAfterDeserialize()
        {
            Value = Fix64.New(m_Fix64Value);
        }

        /// <summary>
        /// Deserialization callback that rebuilds Value from the stored float.
        /// </summary>
        [OnDeserialized]
        public void OnDeserialized(StreamingContext context)
        {
            OnAfterDeserialize();
        }

        public bool Equals(SharedFix64 other)
        {
            if (other is null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            // Derived instances never equal a plain SharedFix64, even when the values match.
            if (GetType() != other.GetType())
                return false;
            return Value == other.GetValue();
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            if (obj.GetType() != GetType())
                return false;
            return this.Equals((SharedFix64)obj);
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        public static bool operator ==(SharedFix64 lhs, SharedFix64 rhs)
        {
            // Two nulls are equal; a null and a non-null are not.
            if (lhs is null)
            {
                if (rhs is null)
                    return true;
                return false;
            }
            return lhs.Equals(rhs);
        }

        public static bool operator !=(SharedFix64 lhs, SharedFix64 rhs)
        {
            return !(lhs == rhs);
        }

        /// <summary>
        /// Compares the held values: with 1.5 and 2, &gt; gives false and &lt; gives true.
        /// </summary>
        public static bool operator >(SharedFix64 lhs, SharedFix64 rhs)
        {
            return lhs.GetValue() > rhs.GetValue();
        }

        public static bool operator <(SharedFix64 lhs, SharedFix64 rhs)
        {
            return lhs.GetValue() < rhs.GetValue();
        }

        public static bool operator >=(SharedFix64 lhs, SharedFix64 rhs)
        {
            return lhs.GetValue() >= rhs.GetValue();
        }

        public static bool operator <=(SharedFix64 lhs, SharedFix64 rhs)
        {
            return lhs.GetValue() <= rhs.GetValue();
        }
    }
}
