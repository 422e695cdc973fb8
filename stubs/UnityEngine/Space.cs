// Stand-in for Unity's UnityEngine.Space: whether a transform operation is in world or local axes.
namespace UnityEngine
{
	public enum Space
	{
		World = 0,
		Self = 1
	}
}
