// Stand-in for the engine's value types (vectors, quaternions, colours, rects, bounds, Mathf).
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2( float x, float y ) { this.x = x; this.y = y; }

		public static Vector2 zero { get { return new Vector2( 0, 0 ); } }
		public static Vector2 one { get { return new Vector2( 1, 1 ); } }
		public float magnitude { get { return Mathf.Sqrt( x * x + y * y ); } }

		public static Vector2 operator +( Vector2 a, Vector2 b ) { return new Vector2( a.x + b.x, a.y + b.y ); }
		public static Vector2 operator -( Vector2 a, Vector2 b ) { return new Vector2( a.x - b.x, a.y - b.y ); }
		public static Vector2 operator *( Vector2 a, float d ) { return new Vector2( a.x * d, a.y * d ); }
		public static implicit operator Vector3( Vector2 v ) { return new Vector3( v.x, v.y, 0 ); }
		public static implicit operator Vector2( Vector3 v ) { return new Vector2( v.x, v.y ); }
		public override string ToString() { return string.Format( "({0:F1}, {1:F1})", x, y ); }
	}

	public struct Vector3 : IEquatable<Vector3>
	{
		public float x, y, z;

		public Vector3( float x, float y, float z ) { this.x = x; this.y = y; this.z = z; }
		public Vector3( float x, float y ) { this.x = x; this.y = y; this.z = 0; }

		#region Constants
		public static Vector3 zero { get { return new Vector3( 0, 0, 0 ); } }
		public static Vector3 one { get { return new Vector3( 1, 1, 1 ); } }
		public static Vector3 up { get { return new Vector3( 0, 1, 0 ); } }
		public static Vector3 down { get { return new Vector3( 0, -1, 0 ); } }
		public static Vector3 left { get { return new Vector3( -1, 0, 0 ); } }
		public static Vector3 right { get { return new Vector3( 1, 0, 0 ); } }
		public static Vector3 forward { get { return new Vector3( 0, 0, 1 ); } }
		#endregion

		#region Math
		public float magnitude { get { return Mathf.Sqrt( x * x + y * y + z * z ); } }
		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public float this[int i]
		{
			// Any index other than 0 or 1 reads and writes z, so 3 or -1 give z here, where the
			// engine throws IndexOutOfRangeException.
			get { return i == 0 ? x : i == 1 ? y : z; }
			set { if( i == 0 ) x = value; else if( i == 1 ) y = value; else z = value; }
		}

		public static float Distance( Vector3 a, Vector3 b ) { return ( a - b ).magnitude; }
		public static Vector3 Lerp( Vector3 a, Vector3 b, float t ) { t = Mathf.Clamp01( t ); return LerpUnclamped( a, b, t ); }
		public static Vector3 LerpUnclamped( Vector3 a, Vector3 b, float t ) { return new Vector3( a.x + ( b.x - a.x ) * t, a.y + ( b.y - a.y ) * t, a.z + ( b.z - a.z ) * t ); }
		public static Vector3 Scale( Vector3 a, Vector3 b ) { return new Vector3( a.x * b.x, a.y * b.y, a.z * b.z ); }
		public static Vector3 Min( Vector3 a, Vector3 b ) { return new Vector3( Mathf.Min( a.x, b.x ), Mathf.Min( a.y, b.y ), Mathf.Min( a.z, b.z ) ); }
		public static Vector3 Max( Vector3 a, Vector3 b ) { return new Vector3( Mathf.Max( a.x, b.x ), Mathf.Max( a.y, b.y ), Mathf.Max( a.z, b.z ) ); }
		public static float Dot( Vector3 a, Vector3 b ) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		public static Vector3 Cross( Vector3 a, Vector3 b ) { return new Vector3( a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x ); }
		#endregion

		#region Operators
		public static Vector3 operator +( Vector3 a, Vector3 b ) { return new Vector3( a.x + b.x, a.y + b.y, a.z + b.z ); }
		public static Vector3 operator -( Vector3 a, Vector3 b ) { return new Vector3( a.x - b.x, a.y - b.y, a.z - b.z ); }
		public static Vector3 operator -( Vector3 a ) { return new Vector3( -a.x, -a.y, -a.z ); }
		public static Vector3 operator *( Vector3 a, float d ) { return new Vector3( a.x * d, a.y * d, a.z * d ); }
		public static Vector3 operator *( float d, Vector3 a ) { return a * d; }
		public static Vector3 operator /( Vector3 a, float d ) { return new Vector3( a.x / d, a.y / d, a.z / d ); }
		public static bool operator ==( Vector3 a, Vector3 b ) { return ( a - b ).sqrMagnitude < 1e-10f; }
		public static bool operator !=( Vector3 a, Vector3 b ) { return !( a == b ); }
		public bool Equals( Vector3 o ) { return x == o.x && y == o.y && z == o.z; }
		public override bool Equals( object o ) { return o is Vector3 && Equals( (Vector3)o ); }
		public override int GetHashCode() { return HashCode.Combine( x, y, z ); }
		public override string ToString() { return string.Format( "({0:F1}, {1:F1}, {2:F1})", x, y, z ); }
		#endregion
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion( float x, float y, float z, float w ) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity { get { return new Quaternion( 0, 0, 0, 1 ); } }

		/// <summary>Rotation about z, then x, then y, as the engine composes Euler angles.</summary>
		public static Quaternion Euler( float ex, float ey, float ez )
		{
			Quaternion qx = AxisAngle( 1, 0, 0, ex ), qy = AxisAngle( 0, 1, 0, ey ), qz = AxisAngle( 0, 0, 1, ez );
			return qy * qx * qz;
		}
		public static Quaternion Euler( Vector3 e ) { return Euler( e.x, e.y, e.z ); }

		static Quaternion AxisAngle( float ax, float ay, float az, float deg )
		{
			float h = deg * Mathf.Deg2Rad * 0.5f, s = (float)Math.Sin( h );
			return new Quaternion( ax * s, ay * s, az * s, (float)Math.Cos( h ) );
		}

		public Vector3 eulerAngles
		{
			get
			{
				// Inverse of Euler's z-x-y order.
				float sx = 2 * ( w * x - y * z );
				float ex = Math.Abs( sx ) >= 1 ? Math.Sign( sx ) * 90f : (float)Math.Asin( sx ) * Mathf.Rad2Deg;
				float ey = (float)Math.Atan2( 2 * ( w * y + x * z ), 1 - 2 * ( x * x + y * y ) ) * Mathf.Rad2Deg;
				float ez = (float)Math.Atan2( 2 * ( w * z + x * y ), 1 - 2 * ( x * x + z * z ) ) * Mathf.Rad2Deg;
				return new Vector3( Mathf.Repeat( ex, 360 ), Mathf.Repeat( ey, 360 ), Mathf.Repeat( ez, 360 ) );
			}
		}

		public static Quaternion Inverse( Quaternion q ) { return new Quaternion( -q.x, -q.y, -q.z, q.w ); }

		public static Quaternion operator *( Quaternion a, Quaternion b )
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z );
		}

		public static Vector3 operator *( Quaternion q, Vector3 v )
		{
			Vector3 u = new Vector3( q.x, q.y, q.z );
			Vector3 t = 2f * Vector3.Cross( u, v );
			return v + q.w * t + Vector3.Cross( u, t );
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color( float r, float g, float b, float a = 1f ) { this.r = r; this.g = g; this.b = b; this.a = a; }

		#region Constants
		public static Color white { get { return new Color( 1, 1, 1, 1 ); } }
		public static Color red { get { return new Color( 1, 0, 0, 1 ); } }
		public static Color green { get { return new Color( 0, 1, 0, 1 ); } }
		public static Color blue { get { return new Color( 0, 0, 1, 1 ); } }
		public static Color yellow { get { return new Color( 1, 0.92f, 0.016f, 1 ); } }
		public static Color clear { get { return new Color( 0, 0, 0, 0 ); } }
		#endregion

		public static Color Lerp( Color x, Color y, float t )
		{
			t = Mathf.Clamp01( t );
			return new Color( x.r + ( y.r - x.r ) * t, x.g + ( y.g - x.g ) * t, x.b + ( y.b - x.b ) * t, x.a + ( y.a - x.a ) * t );
		}
		public static Color operator *( Color x, float d ) { return new Color( x.r * d, x.g * d, x.b * d, x.a * d ); }
		public static Color operator *( Color x, Color y ) { return new Color( x.r * y.r, x.g * y.g, x.b * y.b, x.a * y.a ); }
		public static Color operator +( Color x, Color y ) { return new Color( x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a ); }
		public static Color operator -( Color x, Color y ) { return new Color( x.r - y.r, x.g - y.g, x.b - y.b, x.a - y.a ); }
		/// <summary>
		/// Channels are compared exactly, so colours that differ only by float rounding are unequal
		/// here; the engine compares them as a Vector4, which counts very close values as equal.
		/// </summary>
		public static bool operator ==( Color x, Color y ) { return x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a; }
		public static bool operator !=( Color x, Color y ) { return !( x == y ); }
		public override bool Equals( object o ) { return o is Color && this == (Color)o; }
		public override int GetHashCode() { return HashCode.Combine( r, g, b, a ); }
		public static implicit operator Color( Color32 c ) { return new Color( c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f ); }
		public override string ToString() { return string.Format( "RGBA({0:F2}, {1:F2}, {2:F2}, {3:F2})", r, g, b, a ); }
	}

	public struct Color32
	{
		public byte r, g, b, a;

		public Color32( byte r, byte g, byte b, byte a ) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static implicit operator Color32( Color c )
		{
			// Each channel is truncated, not rounded as in the engine: red 0.5 becomes 127.5 and
			// so 127 here, where the engine gives 128.
			return new Color32( (byte)( Mathf.Clamp01( c.r ) * 255 ), (byte)( Mathf.Clamp01( c.g ) * 255 ), (byte)( Mathf.Clamp01( c.b ) * 255 ), (byte)( Mathf.Clamp01( c.a ) * 255 ) );
		}
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect( float x, float y, float width, float height ) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public float xMin { get { return x; } }
		public float yMin { get { return y; } }
		public float xMax { get { return x + width; } }
		public float yMax { get { return y + height; } }
		public Vector2 center { get { return new Vector2( x + width / 2, y + height / 2 ); } }
		/// <summary>
		/// Both far edges are included, so Rect(0, 0, 10, 10) contains (10, 5) here, while the
		/// engine's Contains excludes xMax and yMax and says false.
		/// </summary>
		public bool Contains( Vector2 p ) { return p.x >= x && p.x <= xMax && p.y >= y && p.y <= yMax; }
	}

	public struct Bounds
	{
		public Vector3 center;
		public Vector3 extents;

		public Bounds( Vector3 center, Vector3 size ) { this.center = center; this.extents = size * 0.5f; }
		public Vector3 size { get { return extents * 2; } set { extents = value * 0.5f; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }

		public void SetMinMax( Vector3 min, Vector3 max ) { extents = ( max - min ) * 0.5f; center = min + extents; }
		public void Encapsulate( Vector3 p ) { SetMinMax( Vector3.Min( min, p ), Vector3.Max( max, p ) ); }
		public void Encapsulate( Bounds b ) { Encapsulate( b.min ); Encapsulate( b.max ); }
		public static bool operator ==( Bounds a, Bounds b ) { return a.center == b.center && a.extents == b.extents; }
		public static bool operator !=( Bounds a, Bounds b ) { return !( a == b ); }
		public override bool Equals( object o ) { return o is Bounds && this == (Bounds)o; }
		public override int GetHashCode() { return center.GetHashCode() ^ extents.GetHashCode(); }
		public bool Contains( Vector3 p ) { return p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z; }
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;
		public const float Epsilon = float.Epsilon;

		public static float Sin( float f ) { return (float)Math.Sin( f ); }
		public static float Cos( float f ) { return (float)Math.Cos( f ); }
		public static float Sqrt( float f ) { return (float)Math.Sqrt( f ); }
		public static float Abs( float f ) { return Math.Abs( f ); }
		public static int Abs( int f ) { return Math.Abs( f ); }
		public static float Pow( float f, float p ) { return (float)Math.Pow( f, p ); }
		public static float Min( float a, float b ) { return a < b ? a : b; }
		public static int Min( int a, int b ) { return a < b ? a : b; }
		public static float Max( float a, float b ) { return a > b ? a : b; }
		public static int Max( int a, int b ) { return a > b ? a : b; }
		public static float Clamp( float v, float min, float max ) { return v < min ? min : v > max ? max : v; }
		public static int Clamp( int v, int min, int max ) { return v < min ? min : v > max ? max : v; }
		public static float Clamp01( float v ) { return Clamp( v, 0f, 1f ); }
		public static float Lerp( float a, float b, float t ) { return a + ( b - a ) * Clamp01( t ); }
		public static float Floor( float f ) { return (float)Math.Floor( f ); }
		public static float Round( float f ) { return (float)Math.Round( f, MidpointRounding.ToEven ); }
		public static float Repeat( float t, float length ) { return Clamp( t - Floor( t / length ) * length, 0f, length ); }
	}
}
