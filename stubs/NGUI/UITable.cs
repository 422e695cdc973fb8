// Stand-in for NGUI's UITable: Reposition (at once, or in LateUpdate when repositionNow is set)
// stacks the active children downwards, each by the height of its first widget plus padding.
using UnityEngine;

public class UITable : MonoBehaviour
{
	public Vector2 padding;
	public bool repositionNow;

	void LateUpdate()
	{
		if (repositionNow) Reposition();
	}

	public void Reposition()
	{
		repositionNow = false;
		float y = 0f;
		foreach (Transform child in transform)
		{
			if (!child.gameObject.activeSelf) continue;
			child.localPosition = new Vector3(0f, y, child.localPosition.z);
			UIWidget widget = child.GetComponentInChildren<UIWidget>();
			y -= (widget != null ? widget.height : 0) + padding.y;
		}
	}
}
