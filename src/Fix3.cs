/// <summary>
/// Fixed-point 3D vector of Fix64 parts with addition, subtraction, exact component-wise equality
/// and Euclidean distance; hashing and equality agree because both use all three parts.
/// </summary>
public struct Fix3
{
    public Fix64 x;
    public Fix64 y;
    public Fix64 z;

    public Fix3(Fix64 x, Fix64 y, Fix64 z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public static Fix3 New(float x, float y, float z)
    {
        // Each float converts through Fix64's shortest-decimal path, so 0.8f gives the same x as
        // Fix64.New(0.8f).
        return new Fix3(x, y, z);
    }

    public static Fix64 Distance(Fix3 a, Fix3 b)
    {
        Fix3 d = a - b;
        // For example (3, 4, 0) to the origin squares to 9 + 16 = 25 and gives exactly 5.
        return Fix64.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
    }

    public static Fix3 operator +(Fix3 a, Fix3 b)
    {
        return new Fix3(a.x + b.x, a.y + b.y, a.z + b.z);
    }

    public static Fix3 operator -(Fix3 a, Fix3 b)
    {
        return new Fix3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public static bool operator ==(Fix3 a, Fix3 b)
    {
        return a.x == b.x && a.y == b.y && a.z == b.z;
    }

    public static bool operator !=(Fix3 a, Fix3 b)
    {
        return !(a == b);
    }

    public override bool Equals(object obj)
    {
        return obj is Fix3 other && this == other;
    }

    public override int GetHashCode()
    {
        return System.HashCode.Combine(x, y, z);
    }

    public override string ToString()
    {
        return $"({x}, {y}, {z})";
    }
}
