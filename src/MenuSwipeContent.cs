/*
 * Scrolls SwipeTransform along its local z axis from vertical drag movement, clamped between
 * minOffset and maxOffset, and moves BarTransform as an inverse position indicator. OnTouch starts
 * a drag and OnHold moves the content each frame. When a frame passes without OnHold, Update
 * starts DampMovment, which keeps moving with the last drag delta at a falling speed.
 */
using UnityEngine;
using System.Collections;

public class MenuSwipeContent : Touchable {

    public Transform SwipeTransform;
    public float offset;
    public float maxOffset = 2f;
    public float minOffset = -2f;
    public float speed = 10f;

    private bool isHold;
    private bool movmentStart;
    private float slowSpeed;
    public Vector3 prevPosition = Vector3.zero;
    public Vector3 deltaPosition = Vector3.zero;
    public Vector3 goalPosition = Vector3.zero;
    public float dampingForce = 1f;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        // isHold is cleared every frame and set again by OnHold, so a frame without it after a
        // touch counts as a release. Stopping the coroutine first keeps only one damping coroutine
        // running.
        if (!isHold && movmentStart)
        {
            slowSpeed = speed;
            StopCoroutine("DampMovment");
            StartCoroutine("DampMovment");
            movmentStart = false;
        }
        isHold = false;
	}

    public override void OnTouch()
    {
    }

    public override void OnTouch(Vector3 position)
    {
        //save start position
        prevPosition = position;
        isHold = true;
        movmentStart = true;
        // Zeroing slowSpeed ends a running DampMovment at its next check, so a new touch stops the
        // glide.
        slowSpeed = 0;
    }

    public override void OnHold(Vector3 position)
    {
        if(movmentStart)
        {
            base.OnHold(position);
            deltaPosition = position - prevPosition;

            // use same value as speed because hold is same as immideate movment
            UpdatePosition(speed);

            prevPosition = position;
            isHold = true;
        }
    }

    System.Collections.IEnumerator DampMovment()
    {
        while(slowSpeed > 0)
        {

            UpdatePosition(slowSpeed);

            // subtract damping factor
            slowSpeed -= dampingForce * Time.deltaTime;

            yield return 0;
        }
    }

    public void UpdatePosition(float multiplier)
    {
        var pos = SwipeTransform.localPosition;

        // Moves part of the way toward z plus the drag's y. Lerp clamps its factor to 1; e.g.
        // speed 10 at 0.016 s per frame moves 16% of the delta.
        pos.z = Mathf.Lerp(SwipeTransform.localPosition.z, SwipeTransform.localPosition.z + deltaPosition.y, multiplier * Time.deltaTime);
        pos.z = Mathf.Clamp(pos.z, minOffset, maxOffset);
        SwipeTransform.localPosition = pos;

        // Example: with offsets of -2 and 2, z = 1 gives val 0.75, which puts the bar a quarter of
        // the way from barMinOffset to barMaxOffset.
        var val = (pos.z - minOffset) / (maxOffset - minOffset);

        pos = BarTransform.localPosition;
        pos.z = barMinOffset + (barMaxOffset - barMinOffset) * (1 - val);
        BarTransform.localPosition = pos;
    }

    public Transform BarTransform;
    public float barMaxOffset, barMinOffset;
}
