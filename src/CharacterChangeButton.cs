/*
 * Steps the menu character forward or backward on touch, and keeps the button glowing and marked
 * for a short time afterwards.
 */
using UnityEngine;

public class CharacterChangeButton : MenuButton
{
    private MenuCharacters characters;
	public ScrollAnimTarget animDataHolder;
	public Animation target;
	public string[] animNames;
	public ChangeDirection type;
	public bool requiredIncrement;

    private float timeToUnclick;
    public float defaultUnclickTime  = 1f;
    public GameObject Glow;

    void Awake()
    {
        // Expects a MenuCharacters component on the parent object, which OnTouch steps through.
        characters = transform.parent.GetComponent<MenuCharacters>();
        Glow.active = false;
    }

    public void updateClick()
    {
        // Zero means no countdown is pending. OnTouch starts it (1 s by default), and once it
        // drops below zero the glow and the mark are cleared.
        if (timeToUnclick == 0f)
            return;

        timeToUnclick -= Time.deltaTime;
        if (timeToUnclick < 0f)
        {
            Glow.active = false;
            timeToUnclick = 0f;
            Unmark();
        }

    }

    public void Update()
    {
        updateClick();
    }

    public override void OnTouch()
    {
        timeToUnclick = defaultUnclickTime;
        Mark();

        Glow.active = true;
        if (type == ChangeDirection.Next) characters.Next();
		else characters.Previous();
    }

}
