// Stand-in for Unity's UnityEngine.SocialPlatforms namespace: src/ only imports it (ShopButtons.cs), so it
// holds just the TimeScope enum to make the namespace exist.
namespace UnityEngine.SocialPlatforms
{
	public enum TimeScope
	{
		Today,
		Week,
		AllTime
	}
}
