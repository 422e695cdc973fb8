using UnityEngine;

[AddComponentMenu("Menu/Basics/Switch Button")]
public class MenuButtonSwitch : MenuButton
{
    void Start()
    {
        if (activeMesh != null)
        {
            activeMesh.renderer.enabled = false;
        }
        Init();
    }

    public override void OnTouch()
    {
        if (!Marked)
        {
            Mark();
        }
        else
        {
            Unmark();
        }
    }

}
