// Stand-in for the CameraFade script: a screen overlay color faded over the engine's frame time.
// The object is created on demand; after the delay the overlay's alpha goes from start to target over
// the duration (fade in: opaque to clear, fade out: clear to opaque), then onComplete is called.
// Die() destroys it. Nothing is drawn.
using System;
using UnityEngine;

public class CameraFade : MonoBehaviour
{
	static CameraFade instance;

	public Color overlayColor;
	float startAlpha;
	float targetAlpha;
	float delay;
	float duration;
	float elapsed;
	bool fading;
	Action onFadeFinish;

	public static void StartAlphaFade(Color newScreenOverlayColor, bool isFadeIn, float fadeDuration, float fadeDelay, Action onComplete = null)
	{
		if (instance == null) instance = new GameObject("CameraFade").AddComponent<CameraFade>();
		instance.startAlpha = isFadeIn ? newScreenOverlayColor.a : 0f;
		instance.targetAlpha = isFadeIn ? 0f : newScreenOverlayColor.a;
		instance.overlayColor = new Color(newScreenOverlayColor.r, newScreenOverlayColor.g, newScreenOverlayColor.b, instance.startAlpha);
		instance.delay = fadeDelay;
		instance.duration = fadeDuration;
		instance.elapsed = 0f;
		instance.fading = true;
		instance.onFadeFinish = onComplete;
	}

	void Update()
	{
		if (!fading) return;
		if (delay > 0f)
		{
			delay -= Time.deltaTime;
			return;
		}
		elapsed += Time.deltaTime;
		overlayColor.a = Mathf.Lerp(startAlpha, targetAlpha, elapsed / duration);
		if (elapsed < duration) return;
		fading = false;
		Action done = onFadeFinish;
		onFadeFinish = null;
		if (done != null) done();
	}

	public static void Die()
	{
		if (instance != null) Destroy(instance.gameObject);
		instance = null;
	}
}
