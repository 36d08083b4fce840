/*
 * Recolors UI quads with a two-color vertical gradient. ModifyMesh reads the vertex stream,
 * ModifyVertices colors vertices by their slot in each six-vertex quad, and the stream is rebuilt
 * as triangles.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[ExecuteInEditMode]
public class Gradient : BaseMeshEffect
{
	[SerializeField]
	Color32 topColor = Color.white;

	[SerializeField]
	Color32 bottomColor = Color.black;

	[Range(0,1)]
	public float Offset = 0.5f;

	public override void ModifyMesh(VertexHelper vh)
	{
		if (!IsActive())
		{
			return;
		}

		var vertexList = new List<UIVertex>();
		vh.GetUIVertexStream(vertexList);

		ModifyVertices(vertexList);

		// AddUIVertexTriangleStream adds to the helper, so the old geometry is cleared first to
		// avoid drawing it twice.
		vh.Clear();
		vh.AddUIVertexTriangleStream(vertexList);
	}

	public void ModifyVertices(List<UIVertex> vertexList)
	{
		if (!IsActive())
		{
			return;
		}
		
		for(int i = 0; i < vertexList.Count; i++)
		{
			// 0,1,5 == Width 0
			// 2,3,4 == Width 1
			
			// 0,1,5
			// 2,3,4
			
			if(
				i%6 == 0 ||
				i%6 == 1 ||
				i%6 == 5 
			) {
				var vertex = vertexList[i];
				// t is Offset + 0.5, and Color.Lerp clamps it to 1. At the default 0.5 these
				// vertices get pure topColor, and at Offset 0 they get the midpoint.
				vertex.color = (Color32)Color.Lerp( bottomColor, topColor, Offset - 0.5f + 1 );
				vertexList[i] = vertex;
			}
			if(
				i%6 == 2 ||
				i%6 == 3 ||
				i%6 == 4 
			) {
				var vertex = vertexList[i];
				// t is 1.5 - Offset, so at 0.5 these vertices get pure bottomColor, and at Offset
				// 1 they get the midpoint.
				vertex.color = (Color32)Color.Lerp( topColor, bottomColor, (1 - Offset) - 0.5f + 1 );
				vertexList[i] = vertex;
			}
		}
	}
	
	public void ChangeColor(Color32 top, Color32 bottom)
	{
		topColor = top;
		bottomColor = bottom;
	}
}
