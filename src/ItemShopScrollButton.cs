/*
 * Steps a shared position, kept as a clip name on animDataHolder, through the ordered animNames
 * when touched. AT_INCREMENT plays the current clip forward and advances the name on the next
 * Update; any other type plays the previous clip backward and moves the name at once.
 */
using UnityEngine;

public class ItemShopScrollButton : MenuButton
{
	public ScrollAnimTarget animDataHolder;
	
	public Animation target;
	
	public string[] animNames;
	
	public EAnimsType type;
	
	public bool requiredIncrement;

	private float timeToUnclick;

	public float defaultUnclickTime = 1f;

	public void updateClick()
	{
		if (timeToUnclick == 0f)
		{
			return;
		}
		// A zero timer means idle; once it drops below zero it resets and the mark is removed.
		timeToUnclick -= Time.deltaTime;
		if (timeToUnclick < 0f)
		{
			timeToUnclick = 0f;
			Unmark();
		}
	}

	private void updateAnim()
	{
		if (!requiredIncrement)
		{
			return;
		}
		// Stops one short of the end because the last name has no successor; the flag clears even
		// when nothing matched.
		for (int i = 0; i < animNames.Length - 1; i++)
		{
			Debug.Log("anime " + animNames[i] + " and " + animDataHolder.currentAnimationName);
			if (animNames[i].Equals(animDataHolder.currentAnimationName))
			{
				animDataHolder.currentAnimationName = animNames[i + 1];
				break;
			}
		}
		requiredIncrement = false;
	}

	public void Update()
	{
		updateClick();
		updateAnim();
	}

	public override void OnTouch()
	{
		timeToUnclick = defaultUnclickTime;
		Mark();
		// With names A, B, C and B current: increment plays B and later makes C current; otherwise
		// A plays reversed from its end and becomes current. At either end nothing plays, though
		// the button is still marked.
		for (int i = 0; i < animNames.Length; i++)
		{
			if (!animNames[i].Equals(animDataHolder.currentAnimationName))
			{
				continue;
			}
			if (type == EAnimsType.AT_INCREMENT)
			{
				if (i == animNames.Length - 1)
				{
					break;
				}
				target[animNames[i]].normalizedSpeed = 1f;
				target[animNames[i]].normalizedTime = 0f;
				target.Play(animNames[i]);
				requiredIncrement = true;
			}
			else
			{
				if (i == 0)
				{
					break;
				}
				target[animNames[i - 1]].normalizedSpeed = -1f;
				target[animNames[i - 1]].normalizedTime = 1f;
				target.Play(animNames[i - 1]);
				animDataHolder.currentAnimationName = animNames[i - 1];
			}
			break;
		}
	}
}
