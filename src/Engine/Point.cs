/// <summary>
/// Cell coordinate. A value type, so a default Point is (0,0) and points compare by value.
/// </summary>
public struct Point : System.IEquatable<Point>
{
	public int x;
	public int y;

	public Point(int _x, int _y)
	{
		x = _x;
		y = _y;
	}

	#region Equality
	public bool Equals(Point other)
	{
		return x == other.x && y == other.y;
	}

	public override bool Equals(object obj)
	{
		return obj is Point && Equals((Point)obj);
	}

	public override int GetHashCode()
	{
		return x * 397 ^ y;
	}

	public static bool operator ==(Point a, Point b)
	{
		return a.Equals(b);
	}

	public static bool operator !=(Point a, Point b)
	{
		return !a.Equals(b);
	}
	#endregion

	public override string ToString()
	{
		return string.Format("({0},{1})", x, y);
	}
}
