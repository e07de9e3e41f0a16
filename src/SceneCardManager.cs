/*
 * Loads the card manager's match asset bundle on scene start when none is loaded, and unloads it
 * when this object is destroyed.
 */
using UnityEngine;

public class SceneCardManager : MonoBehaviour 
{
	void Awake()
	{
		CardManager cardManager = Singleton<CardManager>.Instance;
		
		if (Singleton<CardManager>.Instance.matchBundle == null)
		{
			cardManager.LoadMatchAssetBundle();
		}
	}
	
	void OnDestroy()
	{
		CardManager cardManager = Singleton<CardManager>.Instance;
		
		if (cardManager != null)
		{
			cardManager.UnLoadMatchAssetBundle();
		}
	}
}
