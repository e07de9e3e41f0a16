/*
 * Plays a reward reveal for three panes: bronze, silver and gold. On Awake each pane's local
 * position is recorded, and the pane is dropped out of place at once. After a delay in Start, the
 * bronze texture is switched and the three panes rise back to their recorded spots one after
 * another while spinning.
 */
using UnityEngine;
using System.Collections;


public class TestAnimReward : MonoBehaviour 
{
	#region Variables 
		#region SerializeField
			[SerializeField]
			GameObject _bronzePane, _silverPane, _goldPane;
			[SerializeField]
			UITexture _bronzeTexture, _silverTexture, _goldTexture;
			[SerializeField]
			Texture2D _bronzeTextureOn;
		#endregion
		#region Private 
			Vector3 _startingBronzePos, _startingSilverPos, _startingGoldPos;
			/// <summary>
			/// Seconds that Start waits before Show runs.
			/// </summary>
			float _delayIntro = 1.0f;
			/// <summary>
			/// Local units each pane is lowered by in Hide and raised back by in Show.
			/// </summary>
			float _moveBy = 2.0f;
		#endregion
	#endregion
	#region Monobehavior Functions
		void Awake()
		{
			Hide();
		}

		void Start()
		{
			StartCoroutine(DelayIntro());
		}
		#endregion
	#region Animation Functions
		IEnumerator DelayIntro()
		{
			yield return new WaitForSeconds(_delayIntro);
			
			Show();
		}

		void Hide()
		{
			// The recorded positions are the targets Show moves back to, so Hide must run before
			// Show.
			_startingBronzePos 	= 	_bronzePane.transform.localPosition;
			_startingSilverPos	=	_silverPane.transform.localPosition;
		    _startingGoldPos	=	_goldPane.transform.localPosition;
			
			// A time of 0 makes the move effectively instant, so the panes start out lowered.
			iTween.MoveTo(_bronzePane, iTween.Hash("position", new Vector3(_startingBronzePos.x, _startingBronzePos.y - _moveBy, _startingBronzePos.z), "time", 0, "islocal", true));
			iTween.MoveTo(_silverPane, iTween.Hash("position", new Vector3(_startingSilverPos.x, _startingSilverPos.y - _moveBy, _startingSilverPos.z), "time", 0, "islocal", true));
			iTween.MoveTo(_goldPane, iTween.Hash("position", new Vector3(_startingGoldPos.x, _startingGoldPos.y - _moveBy, _startingGoldPos.z), "time", 0, "islocal", true));
		}

		void Show()
		{
			UnlockBronze();

			// Delays of 0.2, 0.6 and 1.0 seconds stagger the panes: bronze, then silver, then
			// gold.
			iTween.MoveTo(_bronzePane, iTween.Hash("position", new Vector3(_startingBronzePos.x, _startingBronzePos.y, _startingBronzePos.z), "time", 0.4f, "delay", 0.2f, "easeType", "easeOutBack", "islocal", true));
			iTween.MoveTo(_silverPane, iTween.Hash("position", new Vector3(_startingSilverPos.x, _startingSilverPos.y, _startingSilverPos.z), "time", 0.4f, "delay", 0.6f, "easeType", "easeOutBack", "islocal", true));
			iTween.MoveTo(_goldPane, iTween.Hash("position", new Vector3(_startingGoldPos.x, _startingGoldPos.y, _startingGoldPos.z), "time", 0.4f, "delay", 1.0f, "easeType", "easeOutBack", "islocal", true));

			// 1440 degrees on Y is four full turns. Each spin shares its pane's delay.
			iTween.RotateTo(_bronzePane, iTween.Hash("rotation", new Vector3(0, 1440, 0), "delay", 0.2f, "easetype", "easeOutBack", "time", 1.3f));
			iTween.RotateTo(_silverPane, iTween.Hash("rotation", new Vector3(0, 1440, 0), "delay", 0.6f, "easetype", "easeOutBack", "time", 1.3f));
			iTween.RotateTo(_goldPane, iTween.Hash("rotation", new Vector3(0, 1440, 0), "delay", 1.0f, "easetype", "easeOutBack", "time", 1.3f));

		}

		void UnlockBronze()
		{
			// Logs the texture that is about to be replaced by _bronzeTextureOn.
			Debug.Log(_bronzeTexture.mainTexture);
			_bronzeTexture.mainTexture = _bronzeTextureOn;
		}
	#endregion
}
