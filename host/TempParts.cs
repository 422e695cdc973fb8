// TEMPORARY: an empty ObjectManager, until the combat part lands on main; remove this file then.
using UnityEngine;

namespace Host
{
	public static class TempParts
	{
		public static void Build()
		{
			ObjectManager objects = RunScene.Obj("ObjectManager").AddComponent<ObjectManager>();
			objects.Caches = System.Array.ConvertAll(RunScene.PooledPickups, p => new ObjectCache { NameId = p.name, Prefab = p, InitialSize = 2 });
		}
	}
}
