/*
 * Start and Update are both empty, so this component does no work.
 */
using UnityEngine;

public class RagdollManager : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
	
	}
	
	// Update is called once per frame
	void Update()
	{
	
	}
}
