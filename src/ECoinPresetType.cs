/// <summary>
/// Three coin preset kinds, STRAIGHT, JUMP and HORIZONTAL_WAVE, numbered 0 to 2.
/// </summary>
public enum ECoinPresetType
{
	STRAIGHT,
	JUMP,
	HORIZONTAL_WAVE
}
