// Stand-in for NGUI's TweenAlpha: the game only switches it on and off (Behaviour.enabled); nothing is drawn.
using UnityEngine;

public class TweenAlpha : MonoBehaviour
{
}
