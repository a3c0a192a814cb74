// Stand-in for BMCommon's BMTool: its own seeded random order, pixel-to-world lengths, and the
// bound (outline) meshes DashBound draws (the mesh builders are in BMTool.BoundMesh.cs).
using System;
using UnityEngine;

namespace BMCommon
{
	/// <summary>Where a bound's line lies against the loop it follows.</summary>
	public enum LineOffset
	{
		/// <summary>On the side the loop encloses.</summary>
		Inner,
		/// <summary>Half on each side.</summary>
		Centered,
		/// <summary>On the side away from what the loop encloses.</summary>
		Outer,
	}

	public static partial class BMTool
	{
		#region Random
		static int seed;
		// BMTool's own sequence: setting Seed restarts it, and the engine's Random is left alone
		// (PlaySceneHandler draws new seeds from the engine's Random while it sets this one).
		static System.Random random = new System.Random();

		/// <summary>The seed of BMTool's random order; setting it restarts the order from that seed.</summary>
		public static int Seed
		{
			get { return seed; }
			set
			{
				seed = value;
				random = new System.Random( value );
			}
		}

		/// <summary>
		/// Calls action with each index from min to max (both included) once, in a random order,
		/// until action returns false. Nothing is called when max is below min.
		/// </summary>
		public static void ExecuteForEachRandomIndex( int min, int max, Func<int, bool> action )
		{
			if( action == null ) throw new ArgumentNullException( "action" );
			if( max < min ) return;

			int count = max - min + 1;
			int[] order = new int[count];
			for( int i = 0; i < count; i++ )
			{
				order[i] = min + i;
			}
			// The shuffle is drawn one step at a time, so it stops as soon as action says so.
			for( int i = 0; i < count; i++ )
			{
				int j = random.Next( i, count );
				int picked = order[j];
				order[j] = order[i];
				order[i] = picked;
				if( !action( picked ) ) return;
			}
		}
		#endregion

		#region Camera
		/// <summary>The world length that a vertical length of pixel screen pixels covers in cam.</summary>
		public static float ConvertPixelToWorldLength( Camera cam, float pixel )
		{
			if( cam == null ) throw new ArgumentNullException( "cam" );
			Vector3 from = cam.ScreenToWorldPoint( new Vector3( 0f, 0f, cam.nearClipPlane ) );
			Vector3 to = cam.ScreenToWorldPoint( new Vector3( 0f, pixel, cam.nearClipPlane ) );
			return to.y - from.y;
		}
		#endregion
	}
}
