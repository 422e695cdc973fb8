using UnityEngine;

public class BonusLevelController : MonoBehaviour {
    public static float animationTime=0;
	// Use this for initialization
	void Start () {
        animation["Take 001"].time = animationTime;
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
