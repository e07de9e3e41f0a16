/*
 * Runs in edit mode as well. After the camera renders, it draws one full-screen quad per
 * shader/colour pair, so each stencil-view shader tints the screen with its colour. Pairs beyond
 * the shorter array are skipped.
 */
using UnityEngine;

[ExecuteInEditMode]
public class StencilDebugView : MonoBehaviour {

	public Shader[] _stencilViewers;
	public Color[] _colours;

	void Start ()
	{
	}

	void OnPostRender ()
	{
		if(_stencilViewers != null && _colours != null && _stencilViewers.Length > 0 && _colours.Length > 0 && _stencilViewers[0] != null)
		{
			// A single material is built each frame, its shader is swapped for each pass, and it
			// is destroyed afterwards.
			Material mat = new Material(_stencilViewers[0]);
			mat.SetColor("_Color", _colours[0]);
			GL.PushMatrix();
			// Ortho maps 0..1 to the whole viewport, so the unit quad covers the screen.
			GL.LoadOrtho(); // use simple ortho projection
			
			for(int i=0; i < _stencilViewers.Length && i < _colours.Length; ++i)
			{
			mat.shader = _stencilViewers[i];
			mat.SetColor("_Color", _colours[i]);
			mat.SetPass(0);
			GL.Begin (GL.QUADS);
			GL.TexCoord2(0f,0f); GL.Vertex3(0f, 0f, 0f);
			GL.TexCoord2(0f,1f); GL.Vertex3(0f, 1f, 0f);
			GL.TexCoord2(1f,1f); GL.Vertex3(1f, 1f, 0f);
			GL.TexCoord2(1f,0f); GL.Vertex3(1f, 0f, 0f);
			GL.End();
			}
			GL.PopMatrix();
			DestroyImmediate(mat);
		}
	}
}
