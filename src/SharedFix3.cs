/*
 * Wraps a Fix3 as a behaviour-tree shared value that serializes through three float fields. After
 * deserialization the floats are turned back into the Fix3 value. Equality compares the held
 * values and requires the exact same runtime type. Ordering comparisons are not supported.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using NPBehave;

namespace ETHotfix
{
    [Serializable]
    public class SharedFix3 : ASharedValueBase<Fix3>, IEquatable<SharedFix3>
    {
        public override Type ValueType {
            get { return typeof(Fix3); }
        }

        /// <summary>
        /// These floats are the saved form. Value is rebuilt from them after deserializing, and
        /// OnBeforeSerialize leaves them unchanged.
        /// </summary>
        [JsonProperty]
        float m_Fix3ValueX;
        [JsonProperty]
        float m_Fix3ValueY;
        [JsonProperty]
        float m_Fix3ValueZ;

        public void OnBeforeSerialize()
        {
        }

        public void OnAfterDeserialize()
        {
            Value = Fix3.New(m_Fix3ValueX, m_Fix3ValueY, m_Fix3ValueZ);
        }

        /// <summary>
        /// Deserialization callback, so reading from JSON also rebuilds Value from the stored
        /// floats.
        /// </summary>
        [OnDeserialized]
        public void OnDeserialized(StreamingContext context)
        {
            OnAfterDeserialize();
        }

        public bool Equals(SharedFix3 other)
        {
            if (other is null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            // An instance of a derived class never equals a plain SharedFix3, even when the values
            // match.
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
            return this.Equals((SharedFix3)obj);
        }

        /// <summary>
        /// Hashes the held value, matching Equals, which also compares values.
        /// </summary>
        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        public static bool operator ==(SharedFix3 lhs, SharedFix3 rhs)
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

        public static bool operator !=(SharedFix3 lhs, SharedFix3 rhs)
        {
            return !(lhs == rhs);
        }

        /// <summary>
        /// Each of these ordering operators logs an error and returns false, so a &lt; b and a
        /// &gt;= b both come out false.
        /// </summary>
        public static bool operator >(SharedFix3 lhs, SharedFix3 rhs)
        {
            ETModel.Log.Error("shared value not support >.");
            return false;
        }

        public static bool operator <(SharedFix3 lhs, SharedFix3 rhs)
        {
            ETModel.Log.Error("shared value not support <.");
            return false;
        }

        public static bool operator >=(SharedFix3 lhs, SharedFix3 rhs)
        {
            ETModel.Log.Error("shared value not support >=.");
            return false;
        }

        public static bool operator <=(SharedFix3 lhs, SharedFix3 rhs)
        {
            ETModel.Log.Error("shared value not support <=.");
            return false;
        }
    }
}
