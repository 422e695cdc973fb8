/*
 * OnCollisionEnter is empty, so contacts on this object trigger nothing.
 */
using UnityEngine;

public class RagdollScript : MonoBehaviour
{
    void OnCollisionEnter(Collision other)
    {
    }
}
