/*
 * Replays this object's Animation from the start at random intervals: the first replay and each
 * later one come a random delay between MinimumStartTime and MaxStartTime seconds after the
 * previous.
 */
using UnityEngine;

public class AnimationStarter : MonoBehaviour {
    Animation _animation;
    public float MinimumStartTime = 8.0f;
    public float MaxStartTime = 16.0f;

    void Awake() {
        _animation = this.GetComponent<Animation>();
    }

    void Start() {
        // With the defaults 8 and 16 this is 8 + Random.Range(0, 8), a float delay from 8 to 16
        // seconds.
        Invoke("StartAnimation", MinimumStartTime + Random.Range(0, MaxStartTime - MinimumStartTime));
    }

    void StartAnimation() {
        // Stop and Rewind come before Play so a clip that is still running restarts from time
        // zero.
        _animation.Stop();
        _animation.Rewind();
        _animation.Play();

        Invoke("StartAnimation", MinimumStartTime + Random.Range(0, MaxStartTime - MinimumStartTime));

    }
}
