/*
 * Animates an explosion by growing the object and raising a shader channel factor over
 * ExplosionTime seconds. Explode or Play restarts it, and Stop cancels it and hides the object.
 */
using UnityEngine;
using System.Collections;

public class ExplosionController : MonoBehaviour 
{
	public float ExplosionTime = 2.0f;
	public float ExplosionScale = 2.0f;
	public float MaxChanelFactor = 3.0f;

	public bool Debug_Explode = false;

	private Material _material;

	void Awake () 
	{
		// renderer.material gives this renderer its own material instance, so the shader values
		// set later affect only this object.
		_material = renderer.material;
		transform.localScale = new Vector3(0.0f,0.0f,0.0f);
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (Debug_Explode) 
		{
			Explode();
			Debug_Explode = false;
		}
	}

	public void Explode()
	{
		// Stopping by name first restarts the animation from zero instead of running two copies.
		StopCoroutine("Explosion");
		StartCoroutine("Explosion");
	}

	IEnumerator Explosion()
	{
		float timer = ExplosionTime;
		float r = 0;
		float g = 0;
		float b = 0;
		float scale = 0;

		while (timer > 0) 
		{
			timer-=Time.deltaTime;
			// With ExplosionTime 2 and the defaults, after 1 s ratio is 0.5, scale is 1.125 and
			// r/g are 1.55. The last frame can push ratio past 1, and Lerp clamps it. The final
			// scale stays until Stop.
			float ratio = 1-timer/ExplosionTime;
			r = Mathf.Lerp(0.1f,MaxChanelFactor,ratio);
			g = Mathf.Lerp(0.1f,MaxChanelFactor,ratio);
			scale = Mathf.Lerp(0.25f,ExplosionScale,ratio);
			transform.localScale = new Vector3(scale,scale,scale);
			_material.SetVector("_ChannelFactor",new Vector4(r,g,b,0f));
			yield return 0;
		}
	}

	public void Play()
	{
		Explode();
	}

	public void Stop()
	{
		StopCoroutine("Explosion");
		transform.localScale = new Vector3(0.0f,0.0f,0.0f);
	}
}
