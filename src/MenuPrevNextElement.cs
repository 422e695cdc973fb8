/*
 * On touch, marks the button and after one second invokes ChangeNextElement, whose body is empty.
 */
using UnityEngine;

[AddComponentMenu("Menu/Basics/PreNext Element")]
public class MenuPrevNextElement : MenuButton
{
	public MenuElement nextElement;

	public override void OnTouch()
	{
		Mark();
		Invoke("ChangeNextElement", 1f);
	}
	
	private void ChangeNextElement()
	{
	}
}
