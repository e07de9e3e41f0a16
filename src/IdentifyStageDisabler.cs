/*
 * On Awake, deactivates each direct child of the StageHolder object, when one is found.
 */
using UnityEngine;

public class IdentifyStageDisabler : MonoBehaviour
{
	private GameObject _stageHolder;
	
	private void Awake()
	{
		_stageHolder = GameObject.Find("StageHolder");
		
		if(_stageHolder)
		{
			foreach(Transform stage in _stageHolder.transform)
			{
				stage.gameObject.SetActive(false);
			}
		}
	}
}
