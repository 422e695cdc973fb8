/*
 * Holds the clip name ItemShopScrollButton treats as the current scroll position.
 */
using UnityEngine;

public class ScrollAnimTarget : MonoBehaviour
{
	public string currentAnimationName;
}
