/*
 * Reports mouse buttons in the shape of touch input: a count taken from the held or just-released
 * button, and the cursor position paired with a touch phase.
 */
using UnityEngine;

public class MouseToTouch
{
	public struct pos
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public int touchCount
	{
		get
		{
			if ( Input.GetMouseButton( 0 ) || Input.GetMouseButtonUp( 0 ) )
				return 1;
			if ( Input.GetMouseButton( 1 ) || Input.GetMouseButtonUp( 1 ) )
				return 2;
			if ( Input.GetMouseButton( 2 ) || Input.GetMouseButtonUp( 2 ) )
				return 3;
			return 0;
		}
	}

	public bool IsDoubleTap { get; set; }



	public MouseToTouch()
	{

	}

    public pos GetTouch(int i)
    {
        pos tmp = new pos();
        tmp.position = Input.mousePosition;
        if (Input.GetMouseButtonDown(i))
        {
            tmp.phase = TouchPhase.Began;
        }
        else if (Input.GetMouseButton(i))
        {
            tmp.phase = TouchPhase.Moved;
        }
        // This is checked after the others so that a release wins over Began within one frame;
        // with no button activity, phase keeps the enum's default value.
        if (Input.GetMouseButtonUp(i))
        {
            tmp.phase = TouchPhase.Ended;
        }
        return tmp;

    }
}
