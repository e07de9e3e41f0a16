/*
 * A timer with the same API as Timer, advanced by each physics step instead of fixed-resolution
 * ticks. FixedUpdate adds Time.fixedDeltaTime while active and clamps at the total before
 * reporting progress. It then pauses and fires completion listeners.
 */
using UnityEngine;

public class TimerPrecise : MonoBehaviour
{
  // delegates / callbacks
  public delegate void TimerCompleteHandler();
  public delegate void TimerUpdateHandler(float percentComplete);

  private float _totalTime = 10.0f;
  private float _currentTime = 0.0f;
  private bool _isActive = false;
  private bool _countDown = false;

  private event TimerCompleteHandler OnComplete;
  private event TimerUpdateHandler OnUpdate;

  void FixedUpdate()
  {
    if (_isActive)
    {
      // Each physics step adds its fixed length. At Unity's default of 0.02 seconds, a 1-second
      // timer takes about 50 steps.
      _currentTime += Time.fixedDeltaTime;

      bool completed = (_currentTime >= _totalTime);

      // make sure we are right at the max time
      if (completed) _currentTime = _totalTime;

      // fire any on update callbacks
      if (OnUpdate != null)
      {
        float percentComplete = 0;
        if (_totalTime > 0)
        {
          percentComplete = _currentTime / _totalTime;
        }
        else
        {
          percentComplete = 0;
          Debug.LogError("[Timer] total time is set to zero", this);
        }

        OnUpdate(percentComplete);
      }

      // did we complete?
      if (completed)
      {
        // The timer is paused before OnComplete, so a completion callback can call StartTimer
        // again.
        PauseTimer();

        if (OnComplete != null)
        {
          OnComplete();
        }
      }
    }
  }

  public void PauseTimer()
  {
    _isActive = false;
  }

  public void UnPauseTimer()
  {
    _isActive = true;
  }

  public void ResetTimer()
  {
    _isActive = false;
    _currentTime = 0.0f;
  }

  public bool IsActive
  {
    get { return _isActive; }
  }

  public float CurrentTime
  {
    get 
    {
      // In count-down mode, this reports the time remaining instead of the time elapsed.
      if(!_countDown)
        return _currentTime;
      else
        return _totalTime - _currentTime;
    }
  }

  public float PercentComplete()
  {
    float val = ((_totalTime > 0) ? (_currentTime / _totalTime) : (0f));

    if(!_countDown)
      return val;
    else
      return (1f - val);
  }
  
  public bool CountDown
  {
    get{ return _countDown; }
    set{ _countDown = value; }
  }

  public void StartTimer(float totalTime)
  {
    ResetTimer();

    // A zero or negative time leaves the timer inactive with a total of 0, so FixedUpdate never
    // counts.
    if (totalTime > 0.0f)
    {
      _totalTime = totalTime;
      _isActive = true;
    }
    else
    {
      _totalTime = 0.0f;
      Debug.LogError("[Timer] The time passed to StartTimer() is " + totalTime + "! It must me a positive value greater than 0.0", this);
    }
  }

  public void RegisterOnCompleteCallback(TimerCompleteHandler onCompleteCallback)
  {
    OnComplete += onCompleteCallback;
  }

  public void UnregisterOnCompleteCallback(TimerCompleteHandler onCompleteCallback)
  {
    OnComplete -= onCompleteCallback;
  }

  public void RegisterOnUpdateCallback(TimerUpdateHandler onUpdateCallback)
  {
    OnUpdate += onUpdateCallback;
  }

  public void UnregisterOnUpdateCallback(TimerUpdateHandler onUpdateCallback)
  {
    OnUpdate -= onUpdateCallback;
  }
}
