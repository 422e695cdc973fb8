/*
 * Keeps instances of one prefab in two lists, available and in use, and moves objects between them
 * as they are handed out and returned. New objects are placed at a far-off point, parented under
 * Parent, and deactivated unless AlwaysActive is set. GetElement instantiates more when nothing is
 * available, while GetFirstElement recycles the oldest in-use object instead.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ObjectCache 
{

    public string NameId = string.Empty;
    public GameObject Prefab;
    public int InitialSize;
    public bool AlwaysActive;
    public Transform Parent;
    int ExceededElements = 0;
    List<GameObject> availableList = new List<GameObject>();
    List<GameObject> inUseList = new List<GameObject>();

    public ObjectCache()
    {
    }

    /// <summary>
    /// Fills the pool immediately. With the default initialSize of -1 nothing is created, so early
    /// requests instantiate on demand.
    /// </summary>
    public ObjectCache( GameObject prefab, int initialSize = -1, Transform parent = null, bool alwaysActive = false )
    {
        Prefab = prefab;
       
		NameId = Prefab.name;
		InitialSize = initialSize;        
        Parent = parent;
        AlwaysActive = alwaysActive;

        Initialize();
    }

    static Vector3 outOfTheWay = new Vector3(20000, 20000, -20000);
    public void Initialize()
    {
        GameObject temp = null;
        for ( int i = 0; i < InitialSize; i++ )
        {
            temp = Object.Instantiate( Prefab, outOfTheWay, Quaternion.identity ) as GameObject;
            temp.transform.parent = Parent;
            temp.name = Prefab.name;
            temp.SetActive( AlwaysActive );
            availableList.Add( temp );
        }
    }

    public void CleanUp()
    {
        inUseList.TrimExcess();
        availableList.TrimExcess();
    }

    public int InUse
    {
        get{ return inUseList.Count; }
    }

    public int Available
    {
        get{ return availableList.Count; }
    }


    public void ReleaseElement(GameObject element, bool SetOutOfTheWay = false)
    {
        if ( SetOutOfTheWay )
        {
            element.transform.position = outOfTheWay;
        }
        if ( !AlwaysActive )
        {
            element.SetActive( false );
        }
        inUseList.Remove( element );
        availableList.Add( element );
    }

    /// <summary>
    /// With nothing available, the oldest in-use object is returned as-is without being reset, so
    /// the pool never grows. If inUseList is also empty, indexing [0] throws.
    /// </summary>
    public GameObject GetFirstElement()
    {
        if ( Available == 0 )
        {
            GameObject temp = inUseList[0];
            inUseList.Remove( temp );
            availableList.Add( temp );
        }
        return GetElement();
    }

    /// <summary>
    /// Takes from the front of availableList, so objects are reused oldest-released first. A
    /// freshly instantiated object goes straight to inUseList and counts toward ExceededElements.
    /// </summary>
    public GameObject GetElement()
    {
        GameObject temp = null;
        if ( availableList.Count == 0 )
        {
            temp = Object.Instantiate( Prefab, outOfTheWay, Quaternion.identity ) as GameObject;
            temp.SetActive( AlwaysActive );
            temp.name = Prefab.name;
            temp.transform.parent = Parent;
            inUseList.Add( temp );
            ExceededElements++;
        }
        else
        {
            temp = availableList[0];
            availableList.RemoveAt( 0 );
            inUseList.Add( temp );
        }


        return temp;
    }
	
	/// <summary>
	/// Rotates through available objects without marking them in use: the front element moves to
	/// the back and is returned. With none available, the oldest in-use object moves to the back of
	/// inUseList and is returned.
	/// </summary>
	public GameObject GetNextElementInCache()
	{
		GameObject temp = null;
		if ( availableList.Count == 0 )
		{
			temp = inUseList[ 0 ];
			inUseList.RemoveAt( 0 );
			inUseList.Add( temp );
		}
		else
		{
			temp = availableList[ 0 ];
			availableList.RemoveAt( 0 );
			availableList.Add( temp );
		}
		
		return temp;
	}

    public void ReleaseAll()
    {
        foreach ( GameObject go in inUseList )
        {
            if ( !AlwaysActive )
            {
                go.SetActive( false );
            }
            availableList.Add( go );
        }
        inUseList.Clear();
    }


}
