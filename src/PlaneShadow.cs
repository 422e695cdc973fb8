/*
 * Holds a separate shadow renderer and toggles, scales and moves it.
 */
using UnityEngine;

public class PlaneShadow : MonoBehaviour
{
    public Renderer Shadow = null;

	private void Start()
    {
	}
	
	private void Update()
    {
	}

    public void Display(bool show)
    {
        Shadow.renderer.enabled = show;
    }

    public void SetShadowScale(Vector3 localScale)
    {
        Shadow.transform.localScale = localScale;
    }

    public Vector3 GetShadowScale()
    {
        return Shadow.transform.localScale;
    }

    /// <summary>
    /// Sets the shadow's world position, not its local position.
    /// </summary>
    public void SetShadowLocalPosition(Vector3 position)
    {
        Shadow.transform.position = position;
    }
}
