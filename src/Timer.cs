/*
 * Counts time in fixed steps and calls listeners on progress and on completion. Awake schedules a
 * repeating tick every _resolution seconds. StartTimer resets and activates the timer; each active
 * tick adds one step, reports progress and, once the total is reached, clamps, pauses and fires
 * completion. Completion listeners can restart it, as ScrollPanelWidget does.
 */
using UnityEngine;

public class Timer : MonoBehaviour
{
  // delegates / callbacks
  public delegate void TimerCompleteHandler();
  public delegate void TimerUpdateHandler(float percentComplete);

  private float _totalTime = 10.0f;
  private float _currentTime = 0.0f;
  /// <summary>
  /// Step size for the count. The repeating tick is scheduled with this value in Awake.
  /// </summary>
  private float _resolution = 0.1f; // default to tenths of a second
  private bool _isActive = false;
  private bool _countDown = false;

  private event TimerCompleteHandler OnComplete;
  private event TimerUpdateHandler OnUpdate;

  public void InitTimer()
  {
    // nothing
  }

  public void InitTimer(float resolution)
  {
    _resolution = resolution;
  }

  void Awake()
  {
    // periodically invokes TimerUpdate every [resolution] seconds
    InvokeRepeating("TimerUpdate", _resolution, _resolution);
  }

  void TimerUpdate()
  {
    if (_isActive)
    {
      // Time moves in whole steps, so completion is seen on the first tick that reaches the total.
      _currentTime += _resolution;

      // fire any on update callbacks
      if (OnUpdate != null)
      {
        float percentComplete = 0;
        if (_totalTime > 0)
        {
          // This is computed before the clamp below. With a total of 0.25 and steps of 0.1, the
          // third tick reports 0.3 / 0.25 = 1.2.
          percentComplete = _currentTime /_totalTime;
        }
        else
        {
          percentComplete = 0;
          Debug.LogError("[Timer] total time is set to zero", this);
        }

        OnUpdate(percentComplete);
      }

      // did we complete?
      if (_currentTime >= _totalTime)
      {
        // make sure we are right at the max time
        _currentTime = _totalTime;

        // The timer is paused before the completion callbacks run, so a callback can call
        // StartTimer to start a new run.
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

  public float Resolution
  {
    get { return _resolution; }
  }

  public void StartTimer(float totalTime)
  {
    ResetTimer();

    // A zero or negative time leaves the timer inactive with a total of 0, so it never completes.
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
