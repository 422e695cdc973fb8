using System;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using Host;
using UnityEngine;

// Starts the host as a new process would: the game's static fields back at their first values.
public static class Fresh
{
	public static Player Start(int hour = 12, string prefs = null)
	{
		// The last game's objects go first, with the statics they knew.
		Engine.Reset();
		foreach (Type t in typeof(GameManager).Assembly.GetTypes().Concat(typeof(Engine).Assembly.GetTypes()))
		{
			if (t.IsGenericTypeDefinition) continue;
			ResetStatics(t);
			if (t.BaseType != null && t.BaseType.IsConstructedGenericType) ResetStatics(t.BaseType);
		}
		// The time-seeded generators get one seed, so each test draws the same numbers every run.
		WorldManager.Random = GnatMisc.random = new System.Random(5);
		UnityEngine.Random.seed = 5;
		return new Player(prefs, hour);
	}

	static void ResetStatics(Type t)
	{
		foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, null);
		if (t.TypeInitializer == null) return;
		// Reflection runs a type initializer only once; a call from IL runs it again.
		var run = new DynamicMethod("cctor", null, Type.EmptyTypes, t.Module, true);
		ILGenerator il = run.GetILGenerator();
		il.Emit(OpCodes.Call, t.TypeInitializer);
		il.Emit(OpCodes.Ret);
		run.Invoke(null, null);
	}
}
