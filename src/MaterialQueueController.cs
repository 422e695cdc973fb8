/*
 * Assigns each listed material its configured render queue when the component starts, in the
 * editor as well as at runtime. If a material appears twice, the later entry wins.
 */
using UnityEngine;
using System.Collections;
[System.Serializable]
public class MaterialQueue
{
	public Material material;
	public int Queue;

	public MaterialQueue()
	{
	}
}

[RequireComponent(typeof(MeshRenderer))]
[ExecuteInEditMode]
public class MaterialQueueController : MonoBehaviour 
{
	public MaterialQueue[] queue;

	public MaterialQueueController()
	{
	}
	// Use this for initialization
	void Start ()
	{
		foreach ( MaterialQueue q in queue )
		{
			q.material.renderQueue = q.Queue;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
