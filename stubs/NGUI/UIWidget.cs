// Stand-in for NGUI's UIWidget: the base of the drawn widgets; keeps color, alpha and size. Nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int width = 100;
	public int height = 100;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}

	public void SetDimensions(int w, int h)
	{
		width = w;
		height = h;
	}
}
