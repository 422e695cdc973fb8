/*
 * Caches the MenuShowHide component that RequireComponent guarantees and clears the previous link
 * at Start.
 */
using UnityEngine;

[AddComponentMenu("Menu/Element & m e")]
[RequireComponent(typeof(MenuShowHide))]
public class MenuElement : MonoBehaviour
{

	public MenuElement previous { get; set; }
	public MenuShowHide menuShowHide { get; set; }

	// Use this for initialization
	void Start () 
	{
		previous = null;
		menuShowHide = gameObject.GetComponent<MenuShowHide>();
	}
}
