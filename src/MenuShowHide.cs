/*
 * Shows a panel by playing a named animation forward and hides it by playing the same clip
 * backward. It tracks Shown and runs the registered show or hide callbacks. Non-main panels lock
 * the InfoBoard's buttons while they are shown. The Action overloads start a coroutine that waits
 * until the animation stops and then calls the completion callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Menu/Show and Hide & m s")]
public class MenuShowHide : MonoBehaviour
{
	public string animationName; 
	[HideInInspector] public Animation animationOwner;
	private AnimationState animationState;
	private float animationTime;
	[HideInInspector] public bool Shown;
	public bool mainPanel;

	/// <summary>
	/// Callbacks are keyed by name, so assigning under an existing key replaces the earlier
	/// callback instead of adding a second one.
	/// </summary>
	public Dictionary<string, System.Action> onShowAtions = new Dictionary<string, System.Action>();
	public Dictionary<string, System.Action> onHideAtions = new Dictionary<string, System.Action>();

	// Use this for initialization
	private void Start ()
	{
		// When no owner is assigned, the Animation on this same object is used.
		if (animationOwner == null && gameObject.animation != null)
		{
			animationOwner = gameObject.animation;
		}

		animationState = animationOwner[animationName];

		if (animationState == null)
		{
			return;
		}
		
		// The clip length is the start time for reverse playback in Hide; it stays 0 if the named
		// state was not found.
		animationTime = animationState.length;
	}

	public void Show()
	{
		if (animationOwner.GetClip(animationName) != null)
		{
			// Plays forward from the first frame.
			animationState.speed = 1;
			animationState.time = 0;
			animationOwner.Play(animationName);
		}

		if (!mainPanel)
		{
			MenuButton[] btns = InfoBoard.Instance.transform.FindChild("Buttons").GetComponentsInChildren<MenuButton>();
			foreach (MenuButton btn in btns)
				btn.Locked = true;
		}
		Shown = true;
		DoOnShowActions();
	}

	void DoOnShowActions()
	{
		foreach (var a in onShowAtions)
		{
			a.Value.Invoke();
		}
	}

	void DoOnHideActions()
	{
		foreach (var a in onHideAtions)
		{
			a.Value.Invoke();
		}
	}

	public void Hide()
	{
		if (animationOwner.GetClip(animationName) != null)
		{
			// Negative speed from the clip's end plays it in reverse; a 0.5 s clip runs from 0.5
			// back to 0.
			animationState.speed = -1;
			animationState.time = animationTime;
			animationOwner.Play(animationName);
		}

		if (!mainPanel)
		{
			MenuButton[] btns = InfoBoard.Instance.transform.FindChild("Buttons").GetComponentsInChildren<MenuButton>();
			foreach (MenuButton btn in btns)
				btn.Locked = false;
		}
		Shown = false;
		DoOnHideActions();
	}

	public IEnumerator HideCoroutine(Action OnComplete)
	{
		Hide();
		// Waits a frame at a time while the clip plays, so OnComplete runs after Hide's own
		// callbacks and after the animation ends.
		while (animationOwner.IsPlaying(animationName))
			yield return null;
		
		OnComplete.Invoke();
	}

	public IEnumerator ShowCoroutine(Action OnComplete)
	{
		Show();
		while (animationOwner.IsPlaying(animationName))
			yield return null;
		
		OnComplete.Invoke();
	}

	public void Hide(Action OnComplete)
	{
		StartCoroutine(HideCoroutine(OnComplete));
	}

	public void Show(Action OnComplete)
	{
		StartCoroutine(ShowCoroutine(OnComplete));
		Debug.Log("Show");
	}
}
