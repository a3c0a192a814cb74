/*
 * Builds and shows a rounded line mesh around either a set of block cells or a rectangle. BMTool
 * does the geometry, and the result goes to this object's MeshFilter. The component owns the one
 * mesh it created and destroys it before every rebuild. AnimateTex scrolls the main texture of the
 * shared material so the line appears to move.
 */
using UnityEngine;
using System.Collections;
using BMCommon;

public class DashBound : MonoBehaviour {
	private Mesh mesh;
	
	public float border;
	public float blockScale = 1.0f;
	
	public float round = 7.0f;
	public float lineWidth = 15.0f;
	public float lineUVScale = 3.0f; 
	
	public void SetBlockPositions(Point[] blks) {
		PriveLio.Diagnostics.Debugger.Assert(blks != null, "DashBound.SetBlockPositions blks is null");
		// Inspector values are in hundredths of a block: blockScale 1 and round 7 give a radius of
		// 0.07.
		float border = (blockScale * this.border) * 0.01f;
		float round = (blockScale * this.round) * 0.01f;
		float lineWidth = (blockScale * this.lineWidth) * 0.01f;
		float lineUVScale = this.lineUVScale;
		// Destroys the previously generated mesh so repeated calls don't pile up mesh objects.
		if(mesh != null) {
			DestroyImmediate(mesh, true);
			mesh = null;
		}
		mesh = BMTool.CreateBoundMeshFromBlocks(blks
		                                              , blockScale
		                                              , border
		                                              , round
		                                              , lineWidth
		                                              , lineUVScale
		                                              , LineOffset.Inner
		                                              , LineOffset.Outer
		                                              );
		GetComponent<MeshFilter>().sharedMesh = mesh;
		
	}
	
	public void SetRect(Rect rc) {
		// Here the corner radius scales with the rectangle width rather than blockScale: width 2
		// and round 7 give 0.14.
		float round = (rc.width * this.round) * 0.01f;
		float lineWidth = (blockScale * this.lineWidth) * 0.01f;
		float lineUVScale = this.lineUVScale;
		if(mesh != null) {
			DestroyImmediate(mesh, true);
			mesh = null;
		}
		mesh = BMTool.CreateBoundMeshFromRect(rc
		                                      , lineWidth
		                                      , round
		                                      , lineUVScale
		                                      , LineOffset.Centered
		                                      );
		GetComponent<MeshFilter>().sharedMesh = mesh;
	}
	
	public void AnimateTex() {
		StartCoroutine(CoTexOffset());
	}
	/// <summary>
	/// Runs until the object is disabled or destroyed, and the offset cycles from 0 to -1 once per
	/// second. Because it writes sharedMaterial, the texture moves on every renderer that uses that
	/// material.
	/// </summary>
	private IEnumerator CoTexOffset() {
		while(true) {
			GetComponent<Renderer>().sharedMaterial.SetTextureOffset("_MainTex", new Vector2(-(Time.time % 1.0f), 0.0f));
			yield return null;
		}
	}
}
