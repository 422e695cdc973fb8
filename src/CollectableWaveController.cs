/*
 * Lays out the child items of a coin wave along a jump-shaped arc. Init stores the children of
 * ItemGroup and the "CoinWave" object cache once. UpdatePositions rebuilds the arc from the jump
 * settings and the player's current speed. Disable deactivates the wave and returns it to that
 * cache.
 */
using UnityEngine;
/// <summary>
/// Awake also runs in the editor, so ObjectManager.Instance and ItemGroup must exist there too.
/// </summary>
[ExecuteInEditMode]
public class CollectableWaveController : MonoBehaviour {

	public GameObject ItemPrefab;
	public int Number = 10;
	public Transform ItemGroup;
	
	private float JumpTime;
	private float JumpDistance;
	private float JumpHeight;
	private float ModifiedGravity;
	
	public float HeightOffset;
	
	public float EditorMovemenVelocity = 8;
	public float EditorJumpVelocity = 8;
	public float EditorGravity = -6;


	public bool UpdateWave;
	
	private System.Collections.Generic.List<GameObject> Items = new System.Collections.Generic.List<GameObject>();
	private ObjectCache _myCache;
	private bool _isInit;
	void Awake()
	{
		Init();
	}
	
	public void Init()
	{
		if(!_isInit)
		{
			_myCache = ObjectManager.Instance.FindCashe("CoinWave");
			for(int i = 0; i < ItemGroup.childCount; i++)
			{
				Items.Add(ItemGroup.GetChild(i).gameObject);
			}
			_isInit = true;
		}
	}
	
	public void UpdatePositions()
	{
		// Time to rise and fall back under gravity, plus 0.3 s: velocity 8 and gravity -6 give
		// 2.667 + 0.3 = 2.967.
		JumpTime = -2*EditorJumpVelocity/EditorGravity + 0.3f;
		// Gravity rescaled so a jump at the same velocity lands exactly after JumpTime.
		ModifiedGravity = -2*EditorJumpVelocity/JumpTime;
		JumpDistance = JumpTime * (PlayerMove.Instance.speed);
		// Half the arc height reached at half the jump time.
		JumpHeight = (EditorJumpVelocity + ModifiedGravity * JumpTime  * 0.5f) * JumpTime * 0.5f;
		
		// Number must be above 1 and no greater than the count of Items.
		float DeltaTime = JumpTime/(Number -1);
		float DeltaDistance = JumpDistance/(Number -1);
		
		for(int i = 0; i < Number; i++)
		{
			// Zero at the first item, small but not zero at the last, peaking mid-wave.
			float offset = Mathf.Sin(Mathf.PI * (i/((float)Number)));
			Items[i].transform.localRotation = Quaternion.identity;
			Items[i].transform.localPosition = new Vector3(0f, HeightOffset * offset +(EditorJumpVelocity + ModifiedGravity * (DeltaTime * i)  / 2) * (DeltaTime * i) * 0.5f, -JumpDistance/2f + i * DeltaDistance); 
		}
	}
	
	public void Disable()
	{
		gameObject.SetActive(false);
		_myCache.ReleaseElement(gameObject, false);
	}



}
