/*
 * A card with a Rank whose z rotation is either set to 180 degrees at once or turned back to 0 by
 * a coroutine over RotateTime seconds.
 */
using UnityEngine;
using System.Collections;
namespace CardJackPot
{
	public class Card : MonoBehaviour
	{
		public int Rank;

		public float RotateTime = 0.5f;

		public Vector3 Position { set { transform.position = value; } }

		public void RotateReversUp()
		{
			// Stops a running turn so it cannot overwrite the reset rotation on its next frame.
			StopCoroutine("Rotate");
			transform.localRotation = Quaternion.Euler(0.0f, 0.0f, 180.0f);
		}

		public void PlayRotateAnimation()
		{
			StartCoroutine("Rotate");
		}

		IEnumerator Rotate()
		{
			float time = 0.0f;
			while (time < RotateTime)
			{
				// Clamping makes the last frame land exactly on 0 degrees; with RotateTime 0.5 and
				// 0.3 s frames, time goes 0.3 then 0.5.
				time = Mathf.Min(time + Time.deltaTime, RotateTime);
				transform.localRotation = Quaternion.Euler(0.0f, 0.0f, Mathf.Lerp(180.0f, 0.0f, time / RotateTime));
				yield return 0;
			}
		}
	}
}
