/*
 * Turns a slot object's name into its ChestManager index and removes that slot's chest on click.
 */
using UnityEngine;

public class ChestSlot : MonoBehaviour
{
    private ChestManager _manager;
    private int _index;

    void Awake()
    {
        _manager = ChestManager.Instance;
        var names = name.Split('_');
        // Name parts 1 and 2 are a 1-based row and column, with four columns per row; e.g. "x_2_3"
        // gives (2-1)*4 + 3-1 = 6.
        _index = (int.Parse(names[1]) - 1)*4 + int.Parse(names[2]) - 1;
    }

    void Update()
    {
    
    }

    public void OnClick()
    {
        _manager.RemoveChest(_index);
    }
}
