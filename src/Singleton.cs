/*
 * Provides two lazy singleton accessors. Singleton<T> creates a T with new on first use.
 * SingletonBehaviour<T> searches the scene for an existing T, logs an error if there is none and
 * returns null.
 */
using UnityEngine;

public class Singleton<T> where T : class,new()
{
    protected static T instance;

    public static T Instance
    {
        get
        {
            if ( instance == null )
                instance = new T();

            return instance; 
        }
    }
}

public class SingletonBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static T instance;

    public static T Instance
    {
        get
        {
            if ( instance == null )
            {
                // The found object is cached in the static field. Unity compares a destroyed
                // object equal to null, which triggers a fresh search.
                instance = ( T ) FindObjectOfType(typeof( T ) );

                if ( instance == null )
                {
                    Debug.LogError("An instance of " + typeof( T ) + " is needed in the scene, but there is none.");
                }
            }
            return instance;
        }
    }
}
