/*
 * Makes the score text float upward at one unit per second and fades its alpha from 1 to 0 over
 * fadeTime, then destroys the object.
 */
using UnityEngine;

public class ScoreTextScript : MonoBehaviour
{
    private float startTime;
    public float fadeTime = 1f;

    // Use this for initialization
    void Start()
    {
        startTime = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        transform.Translate(0f, Time.deltaTime * 1f, 0f);
        // For example, with fadeTime 1, the alpha is 0.5 after half a second.
        var coef = 1 - (Time.time - startTime) / fadeTime;
        GetComponent<TextMesh>().color = new Color(1f, 1f, 1f, coef);
        if (coef <= 0)
        Destroy(gameObject);
    }
}
