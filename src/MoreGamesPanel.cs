/*
 * On Awake it downloads a JSON list of games and turns each entry into a string dictionary. It
 * then creates one button per entry under the container, with its url, description and an icon
 * loaded by a separate request. When all buttons exist, the container's UITable is told to
 * reposition. Download errors are logged only when showDebug is set, and an empty list creates
 * nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MoreGamesPanel : MonoBehaviour {
	
	public bool showDebug = false;	
	
	public GameObject moreGamesButtonPrefab;
	public Transform moreGamesContainer;
	
	private bool moreGamesDownloaded = false;
	
	
	readonly string url = "http://moregames.example/more-apps/apps.json";
	
	
	void Awake () {
		if (moreGamesContainer == null) {
			// Without an assigned container, buttons are placed under this object.
			moreGamesContainer = this.transform;	
		}		
		StartCoroutine(DownloadMoreGames());
	}
	
	
	IEnumerator DownloadMoreGames() {	
		WWW www = new WWW(url);
		yield return www;    
		
		if(www.error != null) { 
			if(showDebug) Debug.Log("More games download failed: " + www.error); 
		}
		else {  
			List<Dictionary<string, string>> data = new List<Dictionary<string, string>>();				
			// The result must be a list of JSON objects, and each value is stored as its ToString
			// text.
			var json = MiniJSON.Json.Deserialize(www.text) as List<object>;
			foreach (Dictionary<string, object> row in json)
			{
				Dictionary<string, string> tmpDict = new Dictionary<string, string>();
				foreach (KeyValuePair<string, object> dataInRow in row)
				{
					tmpDict.Add(dataInRow.Key, dataInRow.Value.ToString());
				}
				data.Add(tmpDict);
				
			}
			if (data.Count > 0) {
				moreGamesDownloaded = true;
				if(showDebug) DebugMoreGamesObject(data);
				PrepareMoreGames(data);
			}
			
		}
	}
	
	private void PrepareMoreGames(List<Dictionary<string, string>> data) {
		foreach (Dictionary<string, string> game in data) {
			// Rotation and scale are reset after parenting so the button fits the container's
			// frame.
			GameObject tmpButtonObj = Instantiate(moreGamesButtonPrefab, moreGamesContainer.position, moreGamesButtonPrefab.transform.rotation) as GameObject;
			tmpButtonObj.transform.parent = moreGamesContainer;
			tmpButtonObj.transform.localScale = Vector3.one;
			tmpButtonObj.transform.localRotation = Quaternion.identity;
			MoreGamesButton tmpButton = tmpButtonObj.GetComponent<MoreGamesButton>();
			// Each entry needs url, description and icon keys, because the dictionary indexer
			// throws on a missing key.
			tmpButton.url = game["url"];
			tmpButton.description.text = game["description"];
			
			StartCoroutine(LoadIconTexture(game["icon"], tmpButton.texture));
		}
		
		
		moreGamesContainer.GetComponent<UITable>().repositionNow = true;
	}
	
	IEnumerator LoadIconTexture(string url, UITexture targetTexture) {
		WWW www = new WWW(url);
		yield return www;    
		
		// The 4x4 size is a placeholder, since LoadImageIntoTexture resizes the texture to the
		// downloaded image.
		Texture2D tex = new Texture2D(4,4,TextureFormat.DXT1,false);
		www.LoadImageIntoTexture(tex);
		targetTexture.mainTexture = tex;
	}
	
	private void DebugMoreGamesObject(List<Dictionary<string, string>> data) {
		foreach (Dictionary<string, string> game in data) {
			
			foreach (KeyValuePair<string, string>  es in game) {
				Debug.Log(es.Key + " : " + es.Value);
			}			
		}
	}
}
