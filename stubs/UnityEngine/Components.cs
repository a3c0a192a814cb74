// Stand-in for the engine's built-in components and assets (renderers, colliders, camera, animator,
// particles, materials, meshes, sprites). Nothing is drawn: they hold what the game sets.
using System.Collections.Generic;

namespace UnityEngine
{
	#region Assets
	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();

		public Material() { }
		/// <summary>
		/// Copies only the name and the colours; floats set with SetFloat are not carried over,
		/// whereas the engine's copy constructor copies every property of the source.
		/// </summary>
		public Material( Material source ) { name = source.name; foreach( var c in source.colors ) colors[c.Key] = c.Value; }

		public Color color { get { return GetColor( "_Color" ); } set { SetColor( "_Color", value ); } }
		public void SetColor( string property, Color value ) { colors[property] = value; }
		public Color GetColor( string property ) { Color c; return colors.TryGetValue( property, out c ) ? c : Color.white; }
		public void SetFloat( string property, float value ) { floats[property] = value; }
		/// <summary>
		/// The offset is dropped here; the engine would move the texture by it.
		/// </summary>
		public void SetTextureOffset( string property, Vector2 offset ) { }
	}

	public class MaterialPropertyBlock
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public void SetColor( string property, Color value ) { values[property] = value; }
		public void SetFloat( string property, float value ) { values[property] = value; }
		internal void CopyTo( MaterialPropertyBlock other ) { foreach( var v in values ) other.values[v.Key] = v.Value; }
	}

	public class Sprite : Object { }
	public class RuntimeAnimatorController : Object { }

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];
		public Vector2[] uv = new Vector2[0];
		public Color[] colors = new Color[0];

		public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; colors = new Color[0]; }
		public void RecalculateBounds() { }
	}
	#endregion

	#region Renderers
	public class Renderer : Component
	{
		Material material_;

		public bool enabled = true;
		public Material sharedMaterial;
		public string sortingLayerName = "Default";

		/// <summary>Each renderer gets its own copy of the shared material on first use, as in the engine.</summary>
		public Material material
		{
			get
			{
				if( material_ == null ) material_ = sharedMaterial != null ? new Material( sharedMaterial ) : new Material();
				return material_;
			}
			set { material_ = value; sharedMaterial = value; }
		}
		/// <summary>A unit square around the object, scaled with it.</summary>
		public Bounds bounds { get { return new Bounds( transform.position, transform.lossyScale ); } }
	}

	public class SpriteRenderer : Renderer
	{
		readonly MaterialPropertyBlock block = new MaterialPropertyBlock();

		public Sprite sprite;
		public Color color = Color.white;

		public void GetPropertyBlock( MaterialPropertyBlock dest ) { block.CopyTo( dest ); }
		public void SetPropertyBlock( MaterialPropertyBlock source ) { source.CopyTo( block ); }
	}

	public class MeshRenderer : Renderer { }

	public class MeshFilter : Component
	{
		public Mesh mesh = new Mesh();
		public Mesh sharedMesh { get { return mesh; } set { mesh = value; } }
	}
	#endregion

	#region Colliders
	public abstract class Collider : Component
	{
		public bool enabled = true;

		internal abstract bool Contains( Vector3 point );
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override bool Contains( Vector3 p )
		{
			Vector3 c = transform.TransformPoint( center );
			Vector3 s = Vector3.Scale( size, transform.lossyScale );
			return Mathf.Abs( p.x - c.x ) <= Mathf.Abs( s.x ) / 2 && Mathf.Abs( p.y - c.y ) <= Mathf.Abs( s.y ) / 2;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		internal override bool Contains( Vector3 p )
		{
			Vector3 c = transform.TransformPoint( center );
			float r = radius * Mathf.Abs( transform.lossyScale.x );
			return ( p.x - c.x ) * ( p.x - c.x ) + ( p.y - c.y ) * ( p.y - c.y ) <= r * r;
		}
	}
	#endregion

	public class Camera : Behaviour
	{
		static Camera mainCamera;

		public float nearClipPlane = 0.3f;
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		/// <summary>The first camera made, or a new one when none is left.</summary>
		public static Camera main
		{
			get
			{
				// The engine gives null when no camera is tagged MainCamera; this stub instead
				// makes a camera object on first use, and again whenever the one it holds compares
				// equal to null.
				if( mainCamera == null ) mainCamera = new GameObject( "Main Camera" ).AddComponent<Camera>();
				return mainCamera;
			}
		}

		#region Mapping: screen units are world units
		public Vector3 ScreenToWorldPoint( Vector3 p ) { return p; }
		public Vector3 WorldToScreenPoint( Vector3 p ) { return p; }
		public Vector3 ViewportToWorldPoint( Vector3 v ) { return new Vector3( v.x * Screen.width, v.y * Screen.height, v.z ); }
		#endregion
	}

	public struct AnimatorStateInfo
	{
		internal string state;
		internal float started;

		public float length { get { return Animator.StateLength; } }
		public float normalizedTime { get { return ( Time.time - started ) / length; } }
		public bool IsName( string name ) { return state == name; }
	}

	/// <summary>Plays no clips: keeps the state the game last asked for, each lasting StateLength seconds.</summary>
	public class Animator : Behaviour
	{
		internal const float StateLength = 0.5f;
		AnimatorStateInfo current;

		public RuntimeAnimatorController runtimeAnimatorController;
		public float speed = 1f;

		public void Play( string state ) { current = new AnimatorStateInfo { state = state, started = Time.time }; }
		public void SetTrigger( string name ) { Play( name ); }
		public void ResetTrigger( string name ) { }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo( int layer ) { return current; }
	}

	/// <summary>Emits nothing: plays for its duration.</summary>
	public class ParticleSystem : Component
	{
		float playedAt = float.NegativeInfinity;

		public float duration = 1f;
		public float startLifetime = 1f;
		public Color startColor = Color.white;
		/// <summary>
		/// Counts as playing only for duration seconds after Play, with no looping and no wait for
		/// particles still alive, unlike the engine.
		/// </summary>
		public bool isPlaying { get { return Time.time - playedAt < duration; } }

		public void Play() { playedAt = Time.time; }
		public void Stop() { playedAt = float.NegativeInfinity; }
	}
}
