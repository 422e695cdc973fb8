using UnityEngine;

[ExecuteInEditMode]
public class GeneratorBox : MonoBehaviour 
{
	public ECoinPresetType type;
	public bool rigid;				///indicates wether distance between coins should be rigid or not
	public float phase;				///indicates phase of wave (if current generator is generating wave)
	public CollectableGroup.GroupPosition groupPosition = CollectableGroup.GroupPosition.Middle;
	public int LineID = 2;
	public int coinsNumber= 3;      ///to many coins will overlap
	public float distanceIfRigid= 1;///in Units, not in percentage (if not given 1 is default)
	public int numberOfWaves= 2;	///in case of wave it contains amount of wave to generate
	/// <summary>
	/// all coins will be aligned to nearest line (to transport them easly).
	/// </summary>
	public bool allignToLine = true; ///default value
	
	/// <summary>
	/// Positions according to generators attribudes (type etc).
	/// It should be sufficint this way to calculate position of each coin alogside the given generator box.
	/// </summary>
	/// <returns>The position of the coin.</returns>
	/// <param name="coinNumber">Coin number.</param>
	public Vector3 PositionOf(int coinNumber ) 
	{
		Mesh genMesh = GetComponentInChildren<MeshFilter> ().sharedMesh;
		Vector3 startPos = transform.position - ( transform.rotation * new Vector3(0,0,transform.localScale.z * genMesh.bounds.size.z / 2.0f) );
		Vector3 endPos =   transform.position + (transform.rotation * new Vector3(0, 0, transform.localScale.z * genMesh.bounds.size.z / 2.0f) );

		float progress = GetProgress (coinNumber);

		Vector3 result = Vector3.zero;

		switch (type) 
		{
			case ECoinPresetType.STRAIGHT:
			{
				result = Vector3.Lerp(startPos, endPos, progress);
			} break;
		
			case ECoinPresetType.JUMP:
			{
				result = Vector3.Lerp(startPos, endPos, progress) + (transform.rotation * (Vector3.up * Mathf.Sin(progress * Mathf.PI) * transform.localScale.y * genMesh.bounds.size.y / 2.0f));
			} break;
		
			case ECoinPresetType.HORIZONTAL_WAVE:
			{
				result = Vector3.Lerp(startPos, endPos, progress) + (transform.rotation  * (Vector3.right * Mathf.Sin(progress * Mathf.PI * numberOfWaves + phase) * transform.localScale.x * genMesh.bounds.size.x / 2.0f));
			} break;
		
			default:
			{
				result = Vector3.zero;
			} break;
		}

		if  (allignToLine) 
		{
			result = nearestLine (result);
		}


		return result;
	}

	/// <summary>
	/// Gets the progress. Retrives position of the next coin but in percent. 
	/// </summary>
	/// <returns>The progress.</returns>
	public float GetProgress(int coinNumber)
	{
		Mesh genMesh = GetComponentInChildren<MeshFilter> ().sharedMesh;
		float progress;
		
		if (coinsNumber == 1) 
		{
			progress = 0.5f;
		}
		else 
		{
			progress = ((float)coinNumber / (coinsNumber - 1));	///since I count from 0, it ends on 1
		}
		
		if (rigid) 
		{
			progress = coinNumber * distanceIfRigid / (genMesh.bounds.size.z * transform.localScale.z);  ///if is rigid distance is constant.
		}

		return progress;
	}

	/// <summary>
	/// Returns the given position unchanged.
	/// </summary>
	/// <returns>The position.</returns>
	/// <param name="pos">Position.</param>
	public Vector3 nearestLine( Vector3 pos )
	{
		return pos;
	}
}
