/// <summary>
/// Names one of two directions, Next or Previous, and holds no other data.
/// </summary>
public enum ChangeDirection
{
	Next,
	Previous
}
