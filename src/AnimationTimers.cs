/*
 * Serializable speed settings that CharacterAnimations.Init applies to its clips at startup;
 * Info_SideJumpTime is filled there from the jump_left clip's length.
 */
using UnityEngine;

[System.Serializable]
public class AnimationTimers
{
    public float SideJumpSpeed;
    public float Info_SideJumpTime;

    public float RollSpeed = 1.0f;
    public float JumpSpeed = 1.0f;
    public float SaltoSpeed = 1.5f;
    public float FrontCollisionSpeed = 1.5f;
    public float HalfCollisionSpeed = 1.0f;
    public float RunSpeed = 1.0f;
    public float FlySpeed = 1.0f;
    public float DiveSpeed = 1.0f;
    public float JetPackSpeed = 1.0f;
}
