using System.Collections.Generic;
using UnityEngine;

// Lane splines of the track nodes: one SplineInfo per MapNode, built on first use, dropped when the node is released
public class SplineManager
{
	public static SplineManager I = new SplineManager();

	private const int Lanes = 3;
	private Dictionary<MapNode, SplineInfo> infos = new Dictionary<MapNode, SplineInfo>();

	public SplineInfo this[MapNode node]
	{
		get
		{
			SplineInfo info;
			if (!infos.TryGetValue(node, out info))
			{
				ImportSpline[] splines = node.RelatedNode.GetComponentsInChildren<ImportSpline>();
				Vector3[][,] geometries = new Vector3[splines.Length][,];
				for (int g = 0; g < splines.Length; g++)
				{
					geometries[g] = ImportSpline.GetWaypoints(splines[g].GetComponent<MeshFilter>().sharedMesh, Lanes, splines[g].transform, -node.Position);
				}
				info = new SplineInfo(geometries);
				infos[node] = info;
			}
			return info;
		}
	}

	public void Remove(MapNode node)
	{
		infos.Remove(node);
	}

	public void Clear()
	{
		infos.Clear();
	}
}
