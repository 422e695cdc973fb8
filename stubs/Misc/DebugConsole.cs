// Stand-in for the DebugConsole script: keeps the registered watch variables by name (nothing is drawn).
using System.Collections.Generic;

public static class DebugConsole
{
	public static Dictionary<string, object> watchVars = new Dictionary<string, object>();

	public static void RegisterWatchVar(string name, object watchVar)
	{
		watchVars[name] = watchVar;
	}
}
