// Stand-in for BMCommon's BMTool bound meshes: a line strip with rounded corners that runs around
// a set of board cells or a rectangle, with u along the line (for a dashed texture) and v across.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace BMCommon
{
	public static partial class BMTool
	{
		const float Epsilon = 1e-5f;
		// Arc points per quarter turn of a rounded corner.
		const int ArcStepsPerQuarter = 6;

		#region Bound meshes
		/// <summary>
		/// The bound around the cells blocks (anything with integer x and y, as the board's points):
		/// cell (x, y) is the square of side blockScale centred on (x, y) * blockScale. The bound is
		/// pushed out from the cells by border, its corners rounded by round, and drawn as a line
		/// lineWidth wide whose texture repeats every lineWidth * lineUVScale along it. outlineOffset
		/// places the line on the loops that enclose cells, holeOffset on the loops around holes.
		/// </summary>
		public static Mesh CreateBoundMeshFromBlocks<TPoint>( TPoint[] blocks, float blockScale, float border, float round, float lineWidth, float lineUVScale, LineOffset outlineOffset, LineOffset holeOffset )
		{
			if( blocks == null ) throw new ArgumentNullException( "blocks" );

			HashSet<(int x, int y)> cells = new HashSet<(int x, int y)>();
			foreach( TPoint block in blocks )
			{
				cells.Add( (PointReader<TPoint>.X( block ), PointReader<TPoint>.Y( block )) );
			}

			Strip strip = new Strip( lineWidth, lineUVScale );
			foreach( List<(int x, int y)> loop in BoundaryLoops( cells ) )
			{
				// Corner (i, j) of the cell grid lies half a cell below and left of cell (i, j).
				List<Vector2> corners = new List<Vector2>( loop.Count );
				foreach( var c in loop )
				{
					corners.Add( new Vector2( ( c.x - 0.5f ) * blockScale, ( c.y - 0.5f ) * blockScale ) );
				}
				// Loops keep the cells on their left: counter-clockwise around cells, clockwise around holes.
				bool enclosesCells = SignedArea( corners ) > 0f;
				corners = PushOut( corners, border );
				strip.AddLoop( RoundCorners( corners, round ), enclosesCells, enclosesCells ? outlineOffset : holeOffset );
			}
			return strip.ToMesh( "BoundMeshFromBlocks" );
		}

		/// <summary>
		/// The bound along rect rc, its corners rounded by round, drawn as a line lineWidth wide placed
		/// by offset, its texture repeating every lineWidth * lineUVScale along it.
		/// </summary>
		public static Mesh CreateBoundMeshFromRect( Rect rc, float lineWidth, float round, float lineUVScale, LineOffset offset )
		{
			List<Vector2> corners = new List<Vector2>
			{
				new Vector2( rc.xMin, rc.yMin ),
				new Vector2( rc.xMax, rc.yMin ),
				new Vector2( rc.xMax, rc.yMax ),
				new Vector2( rc.xMin, rc.yMax ),
			};
			Strip strip = new Strip( lineWidth, lineUVScale );
			strip.AddLoop( RoundCorners( corners, round ), true, offset );
			return strip.ToMesh( "BoundMeshFromRect" );
		}
		#endregion

		#region Cell outlines
		/// <summary>
		/// The closed outlines of the cells as corner loops, cells on the left of every loop, with
		/// only the corners where the outline turns.
		/// </summary>
		static List<List<(int x, int y)>> BoundaryLoops( HashSet<(int x, int y)> cells )
		{
			// Every cell side with no cell beyond it, walked with the cell on its left.
			Dictionary<(int x, int y), List<(int x, int y)>> outgoing = new Dictionary<(int x, int y), List<(int x, int y)>>();
			int edgeCount = 0;
			void AddEdge( (int x, int y) from, (int x, int y) to )
			{
				List<(int x, int y)> list;
				if( !outgoing.TryGetValue( from, out list ) )
				{
					list = new List<(int x, int y)>( 2 );
					outgoing[from] = list;
				}
				list.Add( to );
				edgeCount++;
			}
			foreach( var c in cells )
			{
				if( !cells.Contains( (c.x, c.y - 1) ) ) AddEdge( (c.x, c.y), (c.x + 1, c.y) );
				if( !cells.Contains( (c.x + 1, c.y) ) ) AddEdge( (c.x + 1, c.y), (c.x + 1, c.y + 1) );
				if( !cells.Contains( (c.x, c.y + 1) ) ) AddEdge( (c.x + 1, c.y + 1), (c.x, c.y + 1) );
				if( !cells.Contains( (c.x - 1, c.y) ) ) AddEdge( (c.x, c.y + 1), (c.x, c.y) );
			}

			List<List<(int x, int y)>> loops = new List<List<(int x, int y)>>();
			while( edgeCount > 0 )
			{
				(int x, int y) start = default;
				foreach( var pair in outgoing )
				{
					if( pair.Value.Count > 0 )
					{
						start = pair.Key;
						break;
					}
				}

				List<(int x, int y)> loop = new List<(int x, int y)> { start };
				(int x, int y) at = start;
				(int x, int y) dir = (0, 0);
				while( true )
				{
					List<(int x, int y)> exits = outgoing[at];
					// Where two loops touch at a corner, the sharpest left turn keeps each loop
					// around its own cells.
					int best = 0;
					for( int i = 1; i < exits.Count; i++ )
					{
						if( TurnRank( dir, Sub( exits[i], at ) ) < TurnRank( dir, Sub( exits[best], at ) ) ) best = i;
					}
					(int x, int y) next = exits[best];
					exits.RemoveAt( best );
					edgeCount--;
					dir = Sub( next, at );
					at = next;
					if( at == start ) break;
					loop.Add( at );
				}
				loops.Add( KeepTurns( loop ) );
			}
			return loops;
		}

		static (int x, int y) Sub( (int x, int y) a, (int x, int y) b )
		{
			return (a.x - b.x, a.y - b.y);
		}

		// 0 for a left turn, 1 straight on, 2 a right turn.
		static int TurnRank( (int x, int y) from, (int x, int y) to )
		{
			int cross = from.x * to.y - from.y * to.x;
			return cross > 0 ? 0 : cross == 0 ? 1 : 2;
		}

		static List<(int x, int y)> KeepTurns( List<(int x, int y)> loop )
		{
			List<(int x, int y)> turns = new List<(int x, int y)>();
			int n = loop.Count;
			for( int i = 0; i < n; i++ )
			{
				var din = Sub( loop[i], loop[( i + n - 1 ) % n] );
				var dout = Sub( loop[( i + 1 ) % n], loop[i] );
				if( din.x * dout.y - din.y * dout.x != 0 ) turns.Add( loop[i] );
			}
			return turns;
		}
		#endregion

		#region Polygon helpers
		static float SignedArea( List<Vector2> points )
		{
			float area = 0f;
			for( int i = 0; i < points.Count; i++ )
			{
				Vector2 a = points[i];
				Vector2 b = points[( i + 1 ) % points.Count];
				area += a.x * b.y - b.x * a.y;
			}
			return area * 0.5f;
		}

		static Vector2 Direction( Vector2 from, Vector2 to )
		{
			Vector2 d = to - from;
			float m = d.magnitude;
			return m > Epsilon ? d * ( 1f / m ) : Vector2.zero;
		}

		static Vector2 LeftNormal( Vector2 d )
		{
			return new Vector2( -d.y, d.x );
		}

		static float Cross( Vector2 a, Vector2 b )
		{
			return a.x * b.y - a.y * b.x;
		}

		static float Dot( Vector2 a, Vector2 b )
		{
			return a.x * b.x + a.y * b.y;
		}

		/// <summary>
		/// Moves every edge of an axis-aligned loop by distance to its right (away from the cells),
		/// keeping the corners square.
		/// </summary>
		static List<Vector2> PushOut( List<Vector2> corners, float distance )
		{
			if( MathF.Abs( distance ) < Epsilon ) return corners;
			int n = corners.Count;
			List<Vector2> moved = new List<Vector2>( n );
			for( int i = 0; i < n; i++ )
			{
				Vector2 din = Direction( corners[( i + n - 1 ) % n], corners[i] );
				Vector2 dout = Direction( corners[i], corners[( i + 1 ) % n] );
				// Both edges are pushed along their right normals; square corners meet at the sum.
				moved.Add( corners[i] - ( LeftNormal( din ) + LeftNormal( dout ) ) * distance );
			}
			return moved;
		}

		/// <summary>The loop with each corner replaced by an arc of radius round (smaller where the edges are short).</summary>
		static List<Vector2> RoundCorners( List<Vector2> corners, float round )
		{
			int n = corners.Count;
			List<Vector2> path = new List<Vector2>();
			for( int i = 0; i < n; i++ )
			{
				Vector2 prev = corners[( i + n - 1 ) % n];
				Vector2 corner = corners[i];
				Vector2 next = corners[( i + 1 ) % n];
				Vector2 din = Direction( prev, corner );
				Vector2 dout = Direction( corner, next );
				float turn = MathF.Atan2( Cross( din, dout ), Dot( din, dout ) );
				float halfTan = MathF.Abs( MathF.Tan( turn * 0.5f ) );
				if( round <= Epsilon || halfTan < Epsilon || halfTan > 1e4f )
				{
					path.Add( corner );
					continue;
				}

				// The arc touches both edges at most halfway along them, so neighbouring arcs never cross.
				float reach = MathF.Min( round * halfTan, MathF.Min( ( corner - prev ).magnitude, ( next - corner ).magnitude ) * 0.5f );
				float radius = reach / halfTan;
				Vector2 start = corner - din * reach;
				Vector2 centre = start + ( turn > 0f ? LeftNormal( din ) : LeftNormal( din ) * -1f ) * radius;
				float from = MathF.Atan2( start.y - centre.y, start.x - centre.x );
				int steps = Math.Max( 2, (int)MathF.Ceiling( MathF.Abs( turn ) / ( MathF.PI * 0.5f ) * ArcStepsPerQuarter ) );
				for( int k = 0; k <= steps; k++ )
				{
					float a = from + turn * k / steps;
					path.Add( centre + new Vector2( MathF.Cos( a ), MathF.Sin( a ) ) * radius );
				}
			}
			return path;
		}
		#endregion

		#region Line strip
		/// <summary>Gathers the quads of the lines along closed paths into one mesh.</summary>
		sealed class Strip
		{
			readonly float width;
			readonly float repeatLength;
			readonly List<Vector3> vertices = new List<Vector3>();
			readonly List<Vector2> uv = new List<Vector2>();
			readonly List<int> triangles = new List<int>();

			public Strip( float width, float uvScale )
			{
				this.width = width;
				float repeat = width * uvScale;
				repeatLength = MathF.Abs( repeat ) > Epsilon ? repeat : 1f;
			}

			/// <summary>
			/// Adds the line along a closed path; enclosedOnLeft says which side the path encloses,
			/// and offset which side the line takes. v is 0 on the far side, 1 on the enclosed side.
			/// </summary>
			public void AddLoop( List<Vector2> path, bool enclosedOnLeft, LineOffset offset )
			{
				path = WithoutRepeats( path );
				int n = path.Count;
				if( n < 3 ) return;

				float side = enclosedOnLeft ? 1f : -1f;
				float towardInside, towardOutside;
				switch( offset )
				{
					case LineOffset.Inner: towardInside = width; towardOutside = 0f; break;
					case LineOffset.Outer: towardInside = 0f; towardOutside = width; break;
					default: towardInside = towardOutside = width * 0.5f; break;
				}

				int first = vertices.Count;
				float travelled = 0f;
				// The first point is repeated at the end so the texture runs on across the seam.
				for( int i = 0; i <= n; i++ )
				{
					Vector2 p = path[i % n];
					Vector2 din = Direction( path[( i + n - 1 ) % n], p );
					Vector2 dout = Direction( p, path[( i + 1 ) % n] );
					Vector2 inward = Miter( LeftNormal( din ), LeftNormal( dout ) ) * side;
					if( i > 0 ) travelled += ( p - path[i - 1] ).magnitude;

					float u = travelled / repeatLength;
					Vector2 outside = p - inward * towardOutside;
					Vector2 inside = p + inward * towardInside;
					vertices.Add( new Vector3( outside.x, outside.y, 0f ) );
					uv.Add( new Vector2( u, 0f ) );
					vertices.Add( new Vector3( inside.x, inside.y, 0f ) );
					uv.Add( new Vector2( u, 1f ) );
				}
				for( int i = 0; i < n; i++ )
				{
					int a = first + i * 2;
					AddTriangle( a, a + 1, a + 2 );
					AddTriangle( a + 1, a + 3, a + 2 );
				}
			}

			// The offset direction that keeps the line's edges parallel to both segments at a corner.
			static Vector2 Miter( Vector2 nin, Vector2 nout )
			{
				float d = 1f + Dot( nin, nout );
				return d > 0.1f ? ( nin + nout ) * ( 1f / d ) : nout;
			}

			// Front faces wind clockwise as the camera sees them (looking along +z).
			void AddTriangle( int a, int b, int c )
			{
				Vector3 pa = vertices[a], pb = vertices[b], pc = vertices[c];
				float cross = ( pb.x - pa.x ) * ( pc.y - pa.y ) - ( pb.y - pa.y ) * ( pc.x - pa.x );
				if( cross > 0f )
				{
					int t = b; b = c; c = t;
				}
				triangles.Add( a );
				triangles.Add( b );
				triangles.Add( c );
			}

			static List<Vector2> WithoutRepeats( List<Vector2> path )
			{
				List<Vector2> kept = new List<Vector2>( path.Count );
				foreach( Vector2 p in path )
				{
					if( kept.Count == 0 || ( p - kept[kept.Count - 1] ).magnitude > Epsilon ) kept.Add( p );
				}
				while( kept.Count > 1 && ( kept[0] - kept[kept.Count - 1] ).magnitude <= Epsilon )
				{
					kept.RemoveAt( kept.Count - 1 );
				}
				return kept;
			}

			public Mesh ToMesh( string name )
			{
				Mesh mesh = new Mesh();
				mesh.name = name;
				mesh.vertices = vertices.ToArray();
				mesh.uv = uv.ToArray();
				mesh.triangles = triangles.ToArray();
				mesh.RecalculateBounds();
				return mesh;
			}
		}
		#endregion

		#region Reading board points
		/// <summary>Reads x and y of the board's point type (a field or property named x / y).</summary>
		static class PointReader<TPoint>
		{
			public static readonly Func<TPoint, int> X = Member( "x" );
			public static readonly Func<TPoint, int> Y = Member( "y" );

			static Func<TPoint, int> Member( string name )
			{
				const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase;
				FieldInfo field = typeof( TPoint ).GetField( name, flags );
				if( field != null ) return p => Convert.ToInt32( field.GetValue( p ) );
				PropertyInfo property = typeof( TPoint ).GetProperty( name, flags );
				if( property != null ) return p => Convert.ToInt32( property.GetValue( p ) );
				throw new InvalidOperationException( "BMTool: " + typeof( TPoint ).Name + " has no " + name );
			}
		}
		#endregion
	}
}
