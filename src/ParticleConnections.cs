/*
 * Stretch a billboard from a start object to an end object every frame and animate its main
 * texture. ParticleConnectFrames repeatedly shrinks the texture's horizontal scale and jumps to a
 * random vertical frame at fixed intervals. ParticleConnectOffset scrolls the texture horizontally
 * at a steady rate. Both rely on the billboard's local z axis spanning the connection.
 */
using UnityEngine;

public class ParticleConnectFrames : MonoBehaviour {
	
	public GameObject _start;
	public GameObject _end;
	public GameObject _billboard;
	
	public float frameDuration = 0.1f;
	public float scaleSpeed = 4f;
	public int frameCount	= 8;
	
	private float timer_offset;
	private float offset;
	
	private float scale;
	
	void Start() {
		timer_offset 	= 0f;
		
		scale			= 1f;
	}

	void Update () {
		
		_billboard.transform.position 	= _start.transform.position;
		_billboard.transform.LookAt(_end.transform.position, Camera.mainCamera.transform.forward);
		// Depth is set to the start-to-end distance while x and y keep their current values, so
		// only the length follows the endpoints.
		_billboard.transform.localScale = 
			Vector3.forward * Vector3.Distance(_start.transform.position, _end.transform.position) +
			Vector3.right 	* _billboard.transform.localScale.x +
			Vector3.up 		* _billboard.transform.localScale.y;
		
		
		// animate frame scaling
		scale -= Time.deltaTime * scaleSpeed;
		_billboard.renderer.material.SetTextureScale("_MainTex", Vector2.right * scale + Vector2.up);
		// With scaleSpeed 4 the scale falls from 1 to below 0.2 in about 0.2 seconds, then starts
		// over.
		if (scale < 0.2) {
			scale = 1f;
		}
		
		
		// animate frame offset
		timer_offset += Time.deltaTime;
		if (timer_offset > frameDuration) {
			// A whole frame index is picked first and then divided, e.g. frameCount 8 and a random
			// value of 0.53 give index 4 and offset 0.5.
			offset = (int) (Random.value * frameCount) * 1f / frameCount;
			_billboard.renderer.material.SetTextureOffset("_MainTex", Vector2.up * offset);
			timer_offset = 0f;
			if (offset > 1f){
				offset = 0f;
			}
		}
	}
}

public class ParticleConnectOffset : MonoBehaviour {
	
	public GameObject _start;
	public GameObject _end;
	public GameObject _billboard;
	
	private float offset;
	public float cycleDuration = 0.5f;
	
	void Start ()
	{
		offset = 0;
	}
	
	void Update ()
	{
		
		_billboard.transform.position = _start.transform.position;
		_billboard.transform.LookAt(_end.transform.position, Camera.mainCamera.transform.forward);
		_billboard.transform.localScale = 
			Vector3.forward * Vector3.Distance(_start.transform.position, _end.transform.position) +
			Vector3.right 	* _billboard.transform.localScale.x +
			Vector3.up 		* _billboard.transform.localScale.y;
		
		
		// Subtracting 1 keeps the leftover fraction, so scrolling stays smooth across the wrap.
		offset += Time.deltaTime / cycleDuration;
		if (offset > 1f){
			offset -= 1f;
		}
		
		_billboard.renderer.material.SetTextureOffset("_MainTex", Vector2.right * offset);
		
	}
	
}
