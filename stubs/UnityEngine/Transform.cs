// Stand-in for the engine's Transform: a parent/child tree with local position, rotation and scale.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 localPos;
		Quaternion localRot = Quaternion.identity;
		Vector3 localEuler;
		Vector3 scale = Vector3.one;

		#region Hierarchy
		public Transform parent
		{
			get { return parentTransform; }
			set { SetParent( value, true ); }
		}
		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild( int index ) { return children[index]; }

		public void SetParent( Transform p ) { SetParent( p, true ); }
		public void SetParent( Transform p, bool worldPositionStays )
		{
			if( parentTransform == p ) return;
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 world = lossyScale;
			bool wasActive = gameObject.activeInHierarchy;
			if( parentTransform != null ) parentTransform.children.Remove( this );
			// This stub sends no OnTransformParentChanged or OnTransformChildrenChanged message,
			// which the engine would send on a change of parent.
			parentTransform = p;
			if( p != null ) p.children.Add( this );
			if( worldPositionStays )
			{
				position = pos;
				rotation = rot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				scale = new Vector3( Div( world.x, ps.x ), Div( world.y, ps.y ), Div( world.z, ps.z ) );
			}
			if( wasActive != gameObject.activeInHierarchy ) PlayerLoop.ActivationChanged( gameObject, !wasActive );
		}

		/// <summary>The named child, or a path "a/b"; on blank content a missing child is made.</summary>
		public Transform Find( string path )
		{
			Transform t = this;
			foreach( string part in path.Split( '/' ) )
			{
				Transform next = t.children.Find( c => c.name == part && !c.destroyed );
				// Where the engine's Find returns null for a missing child, this stub makes the
				// child on blank content.
				if( next == null && t.gameObject.isBlank ) next = Blank.Child( t, part );
				if( next == null ) return null;
				t = next;
			}
			return t;
		}
		#endregion

		#region Local values
		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Vector3 localScale { get { return scale; } set { scale = value; } }
		public Quaternion localRotation
		{
			get { return localRot; }
			set { localRot = value; localEuler = value.eulerAngles; }
		}
		public Vector3 localEulerAngles
		{
			get { return localEuler; }
			set { localEuler = value; localRot = Quaternion.Euler( value ); }
		}
		#endregion

		#region World values
		public Vector3 lossyScale { get { return parentTransform == null ? scale : Vector3.Scale( parentTransform.lossyScale, scale ); } }
		public Quaternion rotation
		{
			get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse( parentTransform.rotation ) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler( value ); } }
		public Vector3 position
		{
			get { return parentTransform == null ? localPos : parentTransform.TransformPoint( localPos ); }
			set { localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint( value ); }
		}

		public Vector3 TransformPoint( Vector3 p ) { return position + rotation * Vector3.Scale( lossyScale, p ); }
		public Vector3 InverseTransformPoint( Vector3 p )
		{
			Vector3 local = Quaternion.Inverse( rotation ) * ( p - position );
			Vector3 s = lossyScale;
			return new Vector3( Div( local.x, s.x ), Div( local.y, s.y ), Div( local.z, s.z ) );
		}
		#endregion

		static float Div( float a, float b ) { return b == 0 ? 0 : a / b; }
	}
}
