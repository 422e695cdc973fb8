/*
 * Editor-only tool: when enabled it creates a child GameObject tagged "handle" at the world
 * position of each vertex in the shared mesh, and when disabled it destroys all children. During
 * play the component disables itself. A helper samples a spline position through SplineManager,
 * wrapping the position by the spline's length when looping.
 */
using UnityEngine;

[ExecuteInEditMode]
public class VertHandler : MonoBehaviour
{
	private Mesh mesh;
	private Vector3[] verts;
	private Vector3 vertPos;
	private Transform[] handles;

	public bool enable;

	private int currentSpline = 0;
	private int selectedGeometry = 0;
	private float position = 0;
	private bool isLoop = false;
	private float startOffset;

	public MapNode node;

	public bool Recreate;

	void Awake()
	{
		// Turning the component off in play mode means OnEnable creates no handles in a running
		// game.
		if (Application.isPlaying)
		{
			enabled = false;
		}

		node = new MapNode();
		// A parent transform is required here.
		node.RelatedNode = transform.parent.gameObject;
	}

	void Start()
	{
	}

	void OnEnable()
	{
		mesh = GetComponent<MeshFilter>().sharedMesh;
		verts = mesh.vertices;
		int handleIndex = 0;
		foreach (Vector3 vert in verts)
		{
			vertPos = transform.TransformPoint(vert);
			// Pads indices below 10 to two digits, e.g. 3 becomes "handle03", so the names sort in
			// order up to 99.
			string z = (handleIndex < 10) ? "0" + handleIndex : handleIndex.ToString();
			GameObject handle = new GameObject("handle" + z);
			handle.transform.position = vertPos;
			handle.transform.parent = transform;
			handle.tag = "handle";
			handleIndex++;
		}
	}

	void OnDisable()
	{
		// Removes every child, not only the handles this component made.
		while (transform.childCount > 0)
		{
			DestroyImmediate(transform.GetChild(0).gameObject);
		}

		handles = new Transform[0];
	}

	/// <summary>
	/// When getPos fails and isLoop is set, subtracts the spline's length and retries, so with
	/// length 10 a position of 23 becomes 13 and then 3. When not looping it accepts the returned
	/// point as is.
	/// </summary>
	Vector3 GetCurrentData(ref SplineInfo data, ref MapNode mn)
	{
		bool result = true;
		Vector3 currentPos = Vector3.zero;
		do
		{
			data = SplineManager.I[mn];
			currentPos = data.getPos(selectedGeometry, currentSpline, position, out result);
			if (!result)
			{
				if (isLoop)
				{
					position -= data.lengths[selectedGeometry][currentSpline];

				}
				else
				{
					result = true;
				}
			}
		} while (!result);

		return currentPos;
	}
}
