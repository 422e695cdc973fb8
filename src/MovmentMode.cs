/// <summary>
/// Three movement modes, Run, Fly and Dive, numbered 0 to 2.
/// </summary>
public enum MovmentMode
{
	Run,
	Fly,
	Dive
}
