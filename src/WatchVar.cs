/// <summary>
/// Named values shown by the debug console. Each instance registers itself with DebugConsole under
/// its construction-time name, and the console reads it back as a boxed object through GetValue.
/// Setting Name afterwards changes only the stored string, not that registration. Each subclass
/// keeps one typed field that game code writes through Value.
/// </summary>
public abstract class WatchVar
{   
	private string _name = "Default WatchVar";
	public WatchVar(string name)
	{   _name = name;
	    // Runs before the subclass constructor, so the value reads as its type's default until
	    // first set.
	    DebugConsole.RegisterWatchVar(_name,this);
	}
	
	public abstract object GetValue();
		
	public string Name
	{   get{ return _name; }
		set{ _name = value; }
	}   
}

public class WatchFloat : WatchVar
{
	private float _value;
	
	public WatchFloat(string name) : base(name) { }
	
	public float Value
	{   get{ return _value; }
		set{ _value = value; }
	}
	
	public override object GetValue()
	{   // Boxed as a float, so the console receives an object, not a typed value.
		return _value;
	}
}
public class WatchInt : WatchVar
{
	private int _value;
	
	public WatchInt(string name)
		: base(name) { }

	public int Value
	{   get { return _value; }
		set { _value = value; }
	}

	public override object GetValue()
	{   return _value;
	}
}

public class WatchBool : WatchVar
{
	private bool _value;
	
	public WatchBool(string name) : base(name) { }

	public bool Value
	{   get{ return _value; }
		set{ _value = value; }
	}
	
	public override object GetValue()
	{   return _value;
	}
}
