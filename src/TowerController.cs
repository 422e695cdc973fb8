/*
 * Loops the tower's Take 001 clip at shootSpeed, cutting it at animationLength of its length and
 * halting it while the character is dead; RestartAnimation hides the bullet until the next loop
 * starts.
 */
using UnityEngine;

public class TowerController : MonoBehaviour {
	public GameObject bullet;
	public float shootSpeed = 1;
	public float animationLength = 1;
	private Animation animation;
	private bool restart;
	// Use this for initialization
	void Awake(){
		animation = GetComponent<Animation>();
		animation["Take 001"].speed = shootSpeed;
	}

	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		// Example: animationLength 0.5 stops a 2-second clip after 1 second, and the next frame
		// replays it.
		if((animation["Take 001"].time>animation["Take 001"].length*animationLength) || CharacterManager.Instance.IsDead){
			animation.Stop();
		}
		if(!animation.isPlaying && !CharacterManager.Instance.IsDead){
			if(restart){
				bullet.collider.enabled = true;
				bullet.renderer.enabled = true;
				restart = false;
			}
			animation.Play();
		}

	}
	public void RestartAnimation(){
		bullet.collider.enabled = false;
		bullet.renderer.enabled = false;
		restart = true;
	}

}
