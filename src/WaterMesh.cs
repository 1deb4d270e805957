/*
 * Rebuilds a mesh every LateUpdate that fills from the water line down to just below the camera's
 * bottom edge. It covers only the points in view plus a 2-unit margin each side. Each adjacent
 * pair of points becomes a quad, shaded from the water colour at the surface to a camera-derived
 * colour at the bottom.
 */
using UnityEngine;
using System.Collections.Generic;

public class WaterMesh : MonoBehaviour
{
	MeshRenderer meshRenderer;
	MeshFilter meshFilter;
	Mesh mesh;

	new Camera camera;


	// Use this for initialization
	void Start()
	{
		camera = Camera.main;

		// mesh renderer
		meshRenderer = gameObject.AddComponent<MeshRenderer>();
		meshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
		meshRenderer.receiveShadows = false;
		meshRenderer.material = new Material(Shader.Find("Sprites/FastVertexColored"));
	
		// mesh
		meshFilter = gameObject.AddComponent<MeshFilter>();
		meshFilter.mesh = mesh = new Mesh();

		BuildMesh();
	}


	void LateUpdate()
	{
		if (AdManager.isViewingRewardedVideo)
			return;

		BuildMesh();
	}


	void BuildMesh()
	{
		Color cameraColor = camera.backgroundColor;
		cameraColor.a = 0.5f;
		Color waterColor = GameHandler.instance.waterColor;
		waterColor.a = 0.45f;
		// Full-colour mode replaces the bottom colour with the water hue shifted by 0.05 and
		// wrapped into 0 to 1, at full saturation.
		if (GameHandler.instance.waterFullColor)
		{
			HSBColor hsb = new HSBColor(waterColor);
			hsb.h += 0.05f;
			hsb.h %= 1.0f;
			hsb.b = 0.7f;
			hsb.s = 1.0f;
			hsb.a = 0.8f;
			cameraColor = hsb.ToColor();
		}

		if (GameHandler.hmFish)
		{
			waterColor.a = 0.7f;
			cameraColor.a = 1.0f;
		}

		List<Vector3> vertices = new List<Vector3>();
		List<int> indexes = new List<int>();
		List<Color> colors = new List<Color>();

		// find out the camera points
		float cameraHalfWidth = camera.orthographicSize * camera.aspect;
		Vector3 camPos = camera.transform.position;
		float xLeft = camPos.x - cameraHalfWidth - 2;
		float xRight = camPos.x + cameraHalfWidth + 2;
		float yBottom = camPos.y - camera.orthographicSize - 0.1f;

		// get the vertex index corresponding to the x positions on the screen
		int visMinIndex = 0, visMaxIndex = 0;
		for (int i=0, m=WaterLine.instance.points.Count; i<m; i++)
		{
			float w = WaterLine.instance.points[i].x + WaterLine.instance.transform.position.x;

			// visMinIndex is the first point right of xLeft, and continue stops that same point
			// from also setting visMaxIndex. If no point lies beyond xRight, visMaxIndex stays 0
			// and no quads are built.
			if (visMinIndex == 0 && w > xLeft)
			{
				visMinIndex = i;
				continue;
			}
			else if (visMaxIndex == 0 && w > xRight)
			{
				visMaxIndex = i;
				break;
			}
		}

		VPoint p = null;
		for (int i=visMinIndex; i<visMaxIndex; i++)
		{
			p = WaterLine.instance.points[i];
			float x1 = p.x + WaterLine.instance.transform.position.x;
			float y1 = p.y + WaterLine.instance.transform.position.y;

			// next one
			p = WaterLine.instance.points[i + 1];
			float x2 = p.x + WaterLine.instance.transform.position.x;
			float y2 = p.y + WaterLine.instance.transform.position.y;

			vertices.Add(new Vector3(x1, yBottom, 0));
			vertices.Add(new Vector3(x1, y1, 0));
			vertices.Add(new Vector3(x2, yBottom, 0));
			vertices.Add(new Vector3(x2, y2, 0));

			colors.Add(cameraColor);
			colors.Add(waterColor);
			colors.Add(cameraColor);
			colors.Add(waterColor);

			// Quad k uses vertices 4k to 4k+3; for k = 2 the triangles are (8,9,10) and (10,9,11).
			int indexCurr = (i - visMinIndex) * 4;
			indexes.Add(indexCurr);
			indexes.Add(indexCurr + 1);
			indexes.Add(indexCurr + 2);
			indexes.Add(indexCurr + 2);
			indexes.Add(indexCurr + 1);
			indexes.Add(indexCurr + 3);
		}

		p = null;

		// Clearing first stops the old triangle list from pointing past the end of a shorter new
		// vertex array while it is replaced.
		mesh.Clear();
		mesh.vertices = vertices.ToArray();
		mesh.triangles = indexes.ToArray();
		mesh.colors = colors.ToArray();
	}


	void OnDestroy()
	{
		// The mesh was created in code, so it is destroyed along with the component.
		Destroy(mesh);
	}
}
