/*
 * Gives a press animation: on press-down, or on release when _onTapDownAnim is false, the target
 * snaps to 0.7 scale and iTween eases it back to 1 over 0.3 seconds. The target is
 * _gameObjectToTween, or this object if none is set. _isTweening blocks restarts until the
 * completion callback or a drag-out, and both of those restore full scale.
 */
using UnityEngine;

public class NGUIBtnAction : MonoBehaviour {
	[SerializeField]
	private GameObject _gameObjectToTween;
	private bool _isTweening = false;
	[SerializeField]
	private bool _onTapDownAnim = true;
	void OnPress( bool isPressed ) {
		if(isPressed && _onTapDownAnim){
			AnimIn();
		}else if(!isPressed && !_onTapDownAnim){
			AnimIn();
		}
	}
	
	private void AnimIn()
	{
		if(!_isTweening){
			GameObject tweenObj = this.gameObject;
			
			if( _gameObjectToTween != null){
				tweenObj = _gameObjectToTween;
			}
			
			tweenObj.transform.localScale = new Vector3(0.7f,0.7f,0.7f);
			
			// Stops any running tween on the target before starting a new one.
			iTween.Stop( tweenObj );
			iTween.ScaleTo(tweenObj, 
			               iTween.Hash(  "scale", new Vector3(1.0f, 1.0f, 1.0f), 
			              "time", 0.3f,
			              "easeType","easeOutBack",
			              "islocal",true, 
			              "oncomplete","OnTweenCompleteHandler",
			              "oncompletetarget",this.gameObject
			              )
			               );
			
			_isTweening = true;
		}
	}
	
	void OnDragOut(){
		_isTweening = false;
		
		GameObject tweenObj = this.gameObject;
		
		if( _gameObjectToTween != null){
			tweenObj = _gameObjectToTween;
		} 
		
		iTween.Stop( tweenObj );
		
		tweenObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		
	}
	
	void OnTweenCompleteHandler(){
		_isTweening = false;
		
		GameObject tweenObj = this.gameObject;
		
		if( _gameObjectToTween != null){
			tweenObj = _gameObjectToTween;
		}
		
		iTween.Stop( tweenObj );
		
		tweenObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
	}
	
	void OnDestroy(){
		// The true argument also stops tweens on child objects.
		iTween.Stop( this.gameObject, true );
	}
}
