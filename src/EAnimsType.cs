/// <summary>
/// Two members, AT_INCREMENT and AT_DECREMENT, valued 0 and 1 in declaration order.
/// </summary>
public enum EAnimsType
{
	AT_INCREMENT,
	AT_DECREMENT
}
