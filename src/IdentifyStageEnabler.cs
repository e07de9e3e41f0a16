/*
 * On Awake, finds the StageHolder object and activates its child named stage.identify.GRASSINTRO;
 * StageHolder and that child must exist.
 */
using UnityEngine;

public class IdentifyStageEnabler : MonoBehaviour
{
	private GameObject _grassStageGameObject;
	private GameObject _stageHolder;
	
	private void Awake()
	{
		_stageHolder = GameObject.Find("StageHolder");
		_grassStageGameObject = _stageHolder.transform.Find("stage.identify.GRASSINTRO").gameObject;
		
		if(_grassStageGameObject)
		{
			_grassStageGameObject.SetActive(true);
		}
	}
}
