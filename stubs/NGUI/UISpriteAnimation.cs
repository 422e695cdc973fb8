// Stand-in for NGUI's UISpriteAnimation: a sprite frame animation. There are no sprite frames here,
// so Reset (restart from the first frame) has nothing to rewind.
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
	public void Reset()
	{
	}
}
