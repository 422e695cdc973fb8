/*
 * Serializable float settings for the bonus level, with defaults for base time, speed and time per
 * level.
 */
using UnityEngine;

[System.Serializable]
public class Upgrades
{
    public float BonusLevel;
    public float BonusLevel_BaseTime = 15.0f;
    public float BonusLevel_Speed = 8.0f;
    public float BonusLevel_TimePerLevel = 2.5f;
}
