// Stand-in for Unity's Mesh (and CombineInstance): holds its arrays, combines meshes, recomputes bounds and normals.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct CombineInstance
	{
		public Mesh mesh;
		public Matrix4x4 transform;
	}

	public class Mesh : Object
	{
		Vector3[] vertexArray = new Vector3[0];
		Vector3[] normalArray = new Vector3[0];
		Vector2[] uvArray = new Vector2[0];
		int[] triangleArray = new int[0];

		public Mesh()
		{
		}

		public Vector3[] vertices
		{
			get { return (Vector3[])vertexArray.Clone(); }
			set { vertexArray = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
		}

		public int[] triangles
		{
			get { return (int[])triangleArray.Clone(); }
			set
			{
				triangleArray = value == null ? new int[0] : (int[])value.Clone();
				RecalculateBounds();
			}
		}

		public Vector2[] uv
		{
			get { return (Vector2[])uvArray.Clone(); }
			set { uvArray = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
		}

		public Vector3[] normals
		{
			get { return (Vector3[])normalArray.Clone(); }
		}

		public Bounds bounds { get; private set; }

		// Replaces this mesh's contents with the given meshes, each moved by its matrix.
		public void CombineMeshes(CombineInstance[] combine)
		{
			List<Vector3> verts = new List<Vector3>();
			List<Vector2> uvs = new List<Vector2>();
			List<int> tris = new List<int>();
			foreach (CombineInstance instance in combine)
			{
				Mesh m = instance.mesh;
				if (m == null)
					continue;
				int offset = verts.Count;
				for (int i = 0; i < m.vertexArray.Length; i++)
				{
					verts.Add(instance.transform.MultiplyPoint(m.vertexArray[i]));
					uvs.Add(i < m.uvArray.Length ? m.uvArray[i] : Vector2.zero);
				}
				foreach (int t in m.triangleArray)
					tris.Add(t + offset);
			}
			vertexArray = verts.ToArray();
			uvArray = uvs.ToArray();
			triangleArray = tris.ToArray();
			// Normals are cleared rather than combined, unlike Unity, which carries the source
			// meshes' normals into the result; RecalculateNormals fills them again.
			normalArray = new Vector3[0];
			RecalculateBounds();
		}

		/// <summary>
		/// Does nothing, unlike Unity, which reorders the mesh data for rendering.
		/// </summary>
		public void Optimize()
		{
		}

		public void RecalculateBounds()
		{
			if (vertexArray.Length == 0)
			{
				bounds = new Bounds(Vector3.zero, Vector3.zero);
				return;
			}
			Bounds b = new Bounds(vertexArray[0], Vector3.zero);
			foreach (Vector3 v in vertexArray)
				b.Encapsulate(v);
			bounds = b;
		}

		public void RecalculateNormals()
		{
			Vector3[] sums = new Vector3[vertexArray.Length];
			for (int i = 0; i + 2 < triangleArray.Length; i += 3)
			{
				int a = triangleArray[i], b = triangleArray[i + 1], c = triangleArray[i + 2];
				Vector3 face = Vector3.Cross(vertexArray[b] - vertexArray[a], vertexArray[c] - vertexArray[a]).normalized;
				sums[a] += face;
				sums[b] += face;
				sums[c] += face;
			}
			for (int i = 0; i < sums.Length; i++)
				sums[i] = sums[i].normalized;
			normalArray = sums;
		}
	}
}
