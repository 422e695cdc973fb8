/*
 * Once OnStartWave is called, moves the object forward along world Z at WaveSpeed and destroys it
 * after WaveTime seconds. While it moves, each trigger contact with an object named "Item(Clone)"
 * adds one coin to the HUD.
 */
using UnityEngine;

public class WaveController : MonoBehaviour
{
	public bool IsStart = false;
	private float _waveTimer = 0;
    public float WaveTime = 2f;
    public float WaveSpeed = 5f;
    
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	    if (IsStart)
	    {
	        _waveTimer -= Time.deltaTime;

	        transform.position += Vector3.forward*Time.deltaTime*WaveSpeed;
	        if (_waveTimer <= 0)
	        {
	            Destroy(this.gameObject);
	        }
	    }
	}

	public void OnStartWave()
	{
		// Starts the countdown, shows the wave and enables its collider so triggers begin firing.
		_waveTimer = WaveTime;
		IsStart = true;
		collider.enabled = true;
		renderer.enabled = true;
        Audio.Instance.PowerUpSound.Play();
	}

    void OnTriggerEnter(Collider other)
    {
        // Compares against Unity's default clone name, so only instantiated copies of a prefab
        // named "Item" count.
        if (other.name == "Item(Clone)")
            NGuiHud.AddCoin(1);
    }
}
