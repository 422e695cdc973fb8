// Stand-in for NGUI's UIScrollBar: keeps its value (0..1).
using UnityEngine;

public class UIScrollBar : MonoBehaviour
{
	public float value;
}
