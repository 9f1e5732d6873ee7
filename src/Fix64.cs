/*
 * Signed fixed-point number storing value times 2^32 in a long. Values enter from ints, floats,
 * doubles, strings or raw bits, with floats going through their shortest decimal text. Multiply,
 * divide and Sqrt work in 128-bit integers and round to the nearest raw unit. ToString and JSON
 * output print the shortest decimal mapping back to the same bits, and JSON input goes through
 * Parse.
 */
using System;
using System.Globalization;
using Newtonsoft.Json;

[JsonConverter(typeof(Converter))]
public struct Fix64
{
    private const double Scale = 4294967296.0;
    private const decimal DecimalScale = 4294967296m;

    public static readonly Fix64 zero = new Fix64(0);
    public static readonly Fix64 one = new Fix64(1L << 32);
    public static readonly Fix64 hundred = new Fix64(100L << 32);
    // 0.1和0.05向下取整，整10%、整5%的值除以它们得整数
    public static readonly Fix64 DECIMAL_DOT_1 = new Fix64(429496729);
    public static readonly Fix64 DECIMAL_DOT_05 = new Fix64(214748364);

    public long internal_value { get; }

    // Integer part, rounded toward negative infinity (same as Floor).
    public int int_value => (int)(internal_value >> 32);

    private Fix64(long raw)
    {
        internal_value = raw;
    }

    /// <summary>
    /// Takes raw bits, not a whole number: New(1) is 2^-32, while New(1L &lt;&lt; 32) is one.
    /// </summary>
    public static Fix64 New(long raw)
    {
        return new Fix64(raw);
    }

    // Takes the float's shortest decimal form, so 0.8f becomes the Fix64 nearest to 0.8.
    public static Fix64 New(float v)
    {
        return From(decimal.Parse(v.ToString("R", CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture));
    }

    public static Fix64 Floor(Fix64 v)
    {
        // Clearing the low 32 bits rounds toward negative infinity, e.g. -0.5 (raw -2^31) becomes
        // -1.
        return new Fix64(v.internal_value & ~0xFFFFFFFFL);
    }

    public static Fix64 Sqrt(Fix64 v)
    {
        if (v.internal_value < 0)
        {
            throw new ArgumentOutOfRangeException(nameof(v));
        }
        // Shifting the raw value up 32 bits makes the integer root of n the raw result, e.g. 4
        // (raw 2^34) gives n = 2^66 and root 2^33, the raw value of 2.
        UInt128 n = (UInt128)(ulong)v.internal_value << 32;
        UInt128 r = (UInt128)Math.Sqrt((double)n);
        while (r * r > n)
        {
            r--;
        }
        while ((r + 1) * (r + 1) <= n)
        {
            r++;
        }
        // The loops leave r at floor(sqrt(n)); n above r² + r means n exceeds (r + 0.5)², so r + 1
        // is closer.
        if (n - r * r > r)
        {
            r++;
        }
        return new Fix64((long)r);
    }

    public static Fix64 Parse(object value)
    {
        switch (value)
        {
            case null:
                return zero;
            case Fix64 f:
                return f;
            case float f:
                return New(f);
            case double d:
                // Doubles, such as JSON reals read by Newtonsoft, are scaled in double arithmetic
                // and keep only double precision.
                return From(d);
            case string s:
                return From(decimal.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture));
            default:
                return From(Convert.ToDecimal(value, CultureInfo.InvariantCulture));
        }
    }

    private static Fix64 From(double d)
    {
        // Math.Round defaults to banker's rounding, so an exact half raw step goes to the even raw
        // value.
        return new Fix64((long)Math.Round(d * Scale));
    }

    private static Fix64 From(decimal d)
    {
        return new Fix64((long)Math.Round(d * DecimalScale));
    }

    // Shortest decimal that converts back to the same raw value.
    private decimal ToDecimal()
    {
        decimal exact = internal_value / DecimalScale;
        // Tries 0 to 9 decimal places and keeps the first that round-trips; e.g. New(0.8f) has raw
        // 3435973837, exact 0.80000000004..., and 0.8 already maps back, so it prints 0.8.
        for (int i = 0; i < 10; i++)
        {
            decimal d = Math.Round(exact, i);
            if (From(d).internal_value == internal_value)
            {
                return d;
            }
        }
        return Math.Round(exact, 10);
    }

    public static implicit operator Fix64(int v)
    {
        return new Fix64((long)v << 32);
    }

    public static implicit operator Fix64(float v)
    {
        return New(v);
    }

    public static Fix64 operator +(Fix64 a, Fix64 b)
    {
        return new Fix64(a.internal_value + b.internal_value);
    }

    public static Fix64 operator -(Fix64 a, Fix64 b)
    {
        return new Fix64(a.internal_value - b.internal_value);
    }

    public static Fix64 operator -(Fix64 a)
    {
        return new Fix64(-a.internal_value);
    }

    public static Fix64 operator *(Fix64 a, Fix64 b)
    {
        // The 128-bit product is scaled back by 2^32 after adding half a raw step, so halves round
        // up, e.g. raw 1 times 0.5 gives raw 1.
        Int128 p = (Int128)a.internal_value * b.internal_value;
        return new Fix64((long)((p + (1L << 31)) >> 32));
    }

    public static Fix64 operator /(Fix64 a, Fix64 b)
    {
        // Pre-shifting the dividend by 32 keeps the quotient in raw units; b must be nonzero or
        // DivRem throws.
        Int128 n = (Int128)a.internal_value << 32;
        (Int128 q, Int128 r) = Int128.DivRem(n, b.internal_value);
        // A remainder of at least half the divisor rounds away from zero, e.g. raw 1 divided by 2
        // gives raw 1, not 0.
        if (2 * Int128.Abs(r) >= Int128.Abs(b.internal_value))
        {
            q += (n < 0) == (b.internal_value < 0) ? 1 : -1;
        }
        return new Fix64((long)q);
    }

    public static Fix64 operator %(Fix64 a, Fix64 b)
    {
        // Both sides share the scale, so the raw remainder is the Fix64 remainder, taking the sign
        // of a.
        return new Fix64(a.internal_value % b.internal_value);
    }

    public static bool operator ==(Fix64 a, Fix64 b)
    {
        return a.internal_value == b.internal_value;
    }

    public static bool operator !=(Fix64 a, Fix64 b)
    {
        return a.internal_value != b.internal_value;
    }

    public static bool operator <(Fix64 a, Fix64 b)
    {
        return a.internal_value < b.internal_value;
    }

    public static bool operator >(Fix64 a, Fix64 b)
    {
        return a.internal_value > b.internal_value;
    }

    public static bool operator <=(Fix64 a, Fix64 b)
    {
        return a.internal_value <= b.internal_value;
    }

    public static bool operator >=(Fix64 a, Fix64 b)
    {
        return a.internal_value >= b.internal_value;
    }

    public override bool Equals(object obj)
    {
        return obj is Fix64 other && other.internal_value == internal_value;
    }

    public override int GetHashCode()
    {
        return internal_value.GetHashCode();
    }

    public override string ToString()
    {
        return ToDecimal().ToString(CultureInfo.InvariantCulture);
    }

    private sealed class Converter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(Fix64);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(((Fix64)value).ToDecimal());
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A null token yields null only for types other than Fix64, such as Fix64?; a plain
            // Fix64 falls through to Parse, which turns null into zero.
            if (reader.TokenType == JsonToken.Null && objectType != typeof(Fix64))
            {
                return null;
            }
            return Parse(reader.Value);
        }
    }
}
