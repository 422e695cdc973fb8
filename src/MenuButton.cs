/*
 * Base for menu buttons that show a highlight mesh while marked. Start hides the mesh and then
 * calls Init, which subclasses can override for their own setup.
 */
using UnityEngine;

public abstract class MenuButton : Touchable 
{
	[HideInInspector]
	public bool Marked{get; set;}
	
	public bool remainMarked = false;
	public Material activeMaterial;
	public MeshRenderer activeMesh;
	
	public Material normalMaterial;
	public bool mark = true;

	protected void Start()
	{
		if(activeMesh != null) 
		{
			activeMesh.renderer.enabled = false;
		}
		Init();
	}
	
	protected virtual void Init()
	{
		
	}
	
	/// <summary>
	/// Does nothing when mark is false, so such buttons never become Marked; Unmark always clears.
	/// </summary>
	public void Mark()
	{
		if(!this.mark)
		{
			return;
		}

		if( activeMesh != null) 
		{
			activeMesh.renderer.enabled = true;
		}
		Marked = true;
	}
	
	
	public void Unmark()
	{
		if ( activeMesh != null)
		{
			activeMesh.renderer.enabled = false;
		}
		Marked = false;
	}
}
