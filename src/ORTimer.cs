/// \ingroup Ctrls
/// <summary>
/// This class enable listening for events related with time..<br>
/// It allows defining a pattern in time instead of a simple sucession or even a delay.<br>
/// 
/// <code>
/// // This code will simulate a simple delay (calling OnTimerComplete after 3s)
/// ORTimer.Execute(gameObject, 3f, "OnTimerComplete");
/// </code>
/// </summary>

using UnityEngine;

public class ORTimer : MonoBehaviour
{
  #region public variables in the Editor
  /// <summary>
  /// When the count has been reached, the GameObject holding the timer is destroyed
  /// </summary>
  public bool destroyOnComplete = true;

  /// <summary>
  /// Number of time the pattern will occur until the <b>OnTimerCompleteMessage</b> event will be called
  /// </summary>
  public int count = 1;

  /// <summary>
  /// Defines the behaviour of the Timer.
  /// </summary>
  public ORTimerMode mode = TimerDefaultMode;

  /// <summary>
  /// Specify how the timer should start its execution.<br>
  /// <b>None</b> no instruction allows to start the timer : we have to send the <b>Execute</b> event.<br>
  /// <b>Awake</b> timer will start at the first frame built<br>
  /// <b>Start</b> timer will start at the first update frame
  /// </summary>
  public ORTimerStart startOn;

  /// <summary>
  /// Normal duration associated with the <b>Normal</b> mode.<br>
  /// Usefull for creating timer
  /// </summary>
  public float interval = TimerDefaultInterval;

  /// <summary>
  /// List of durations to  go thought o list
  /// </summary>
  public float[] intervals;

  ///<summary>
  /// The message to display when one workout of the pattern has been passed
  /// </summary>
  public string onTimerTickMessage = OnTimerTickDefaultMessage;

  /// <summary>
  /// The message to display when all the pattern has been executed.
  /// </summary>
  public string onTimerPatterCompleteMessage = OnTimerPatternCompleteDefaultMessage;

  /// <summary>
  /// The message to display when the timer comes its end (it happens when the <b>count</b> is reached).
  /// </summary>
  public string onTimerCompleteMessage = OnTimerCompleteDefaultMessage;

  /// <summary>
  /// The list of object to listen to these events
  /// </summary>
  public GameObject[] listeners;
  #endregion

  #region default actions & methods

  /// <summary>
  /// The default mode of a newly created ORTimer
  /// </summary>
  public static ORTimerMode TimerDefaultMode;

  /// <summary>
  /// The default ORTimer name when this one is associated with a GameObject
  /// </summary>
  public static string DefaultORTimerName = "ORTimer";

  /// <summary>
  /// The default interval between two events.
  /// </summary>
  public static float TimerDefaultInterval = 0.1f;

  /// <summary>
  /// The default message sent to an event tick.
  /// </summary>
  public static string OnTimerTickDefaultMessage = "OnTimerTick";

  /// <summary>
  /// The default message sent when all pattern end
  /// </summary>
  public static string OnTimerPatternCompleteDefaultMessage = "OnTimerPatternComplete";

  /// <summary>
  /// The default message sent when the count has been reached
  /// </summary>
  public static string OnTimerCompleteDefaultMessage = "OnTimerComplete";

  /// <summary>
  /// Default Execute method with minimal argument
  /// </summary>
  /// <param name="listener">Object to call event on</param>
  /// <returns>The associated ORTimer</returns>
  public static ORTimer Execute(GameObject listener)
  {
    // Every Execute overload ends in the five-argument form. Those without a count use 1, those
    // without an interval use TimerDefaultInterval, and those without a message use
    // OnTimerCompleteDefaultMessage.
    return Execute(DefaultORTimerName, new GameObject[] { listener }, TimerDefaultInterval, 1, OnTimerCompleteDefaultMessage);
  }

  /// <summary>
  /// Default Execute method with minimal argument
  /// </summary>
  /// <param name="listener">Object to call event on</param>
  /// <param name="onTimerCompleteMessage">Event to fire when timer should end</param>
  /// <returns>The associated ORTimer</returns>
  public static ORTimer Execute(GameObject listener, string onTimerCompleteMessage)
  {
    return Execute(DefaultORTimerName, new GameObject[] { listener }, TimerDefaultInterval, 1, onTimerCompleteMessage);
  }

  /// <summary>
  /// Create a ORTimer which will trigger <b>onTimerCompleteMessage</b> events when the <b>interval</b> delay will be reached for the first time.
  /// </summary>
  /// <param name="listener">Object to call event on</param>
  /// <param name="interval">Duration to wait</param>
  /// <param name="onTimerCompleteMessage">Event to fire when the timer should end</param>
  /// <returns>The associated ORTimer</returns>
  public static ORTimer Execute(GameObject listener, float interval, string onTimerCompleteMessage)
  {
    return Execute(DefaultORTimerName, new GameObject[] { listener }, interval, 1, onTimerCompleteMessage);
  }

  /// <summary>
  /// Create a ORTimer which will trigger <b>onTimerCompleteMessage</b> events when the <b>interval</b> delay will be reached for the <b>count</b> time.
  /// </summary>
  /// <param name="listener">Object to call event on</param>
  /// <param name="interval">Duration to wait</param>
  /// <param name="count">Number of events to generate</param>
  /// <param name="onTimerCompleteMessage">Event to fire when the <b>count</b> has been reached</param>
  /// <returns>The associated ORTimer</returns>
  public static ORTimer Execute(GameObject listener, float interval, int count, string onTimerCompleteMessage)
  {
    return Execute(DefaultORTimerName, new GameObject[] { listener }, interval, count, onTimerCompleteMessage);
  }

  /// <summary>
  /// Default Execute method with minimal argument
  /// </summary>
  /// <param name="name">Name of the object used by ORTimer</param>
  /// <param name="listener">Object to call event on</param>
  /// <returns>The associated ORTimer</returns>
  public static ORTimer Execute(string name, GameObject listener)
  {
    // Overloads taking a name use it for the GameObject that CreateInstance makes.
    return Execute(name, new GameObject[] { listener }, TimerDefaultInterval, 1, OnTimerCompleteDefaultMessage);
  }

  /// <summary>
  /// Default Execute method with minimal argument
  /// </summary>
  /// <param name="name">Name of the object used by ORTimer</param>
  /// <param name="listener">Object to call event on</param>
  /// <param name="onTimerCompleteMessage">Event to fire when timer should end</param>
  /// <returns>The associated ORTimer</returns>
  public static ORTimer Execute(string name, GameObject listener, string onTimerCompleteMessage)
  {
    return Execute(name, new GameObject[] { listener }, TimerDefaultInterval, 1, onTimerCompleteMessage);
  }

  /// <summary>
  /// Create a ORTimer which will trigger <b>onTimerCompleteMessage</b> events when the <b>interval</b> delay will be reached for the first time.
  /// </summary>
  /// <param name="name">Name of the object used by ORTimer</param>
  /// <param name="listener">Object to call event on</param>
  /// <param name="interval">Duration to wait</param>
  /// <param name="onTimerCompleteMessage">Event to fire when the timer should end</param>
  /// <returns>The associated ORTimer</returns>
  public static ORTimer Execute(string name, GameObject listener, float interval, string onTimerCompleteMessage)
  {
    return Execute(name, new GameObject[] { listener }, interval, 1, onTimerCompleteMessage);
  }

  /// <summary>
  /// Create a ORTimer which will trigger <b>onTimerCompleteMessage</b> events when the <b>interval</b> delay will be reached for the <b>count</b> time.
  /// </summary>
  /// <param name="name">Name of the object used by ORTimer</param>
  /// <param name="listener">Object to call event on</param>
  /// <param name="interval">Duration to wait</param>
  /// <param name="count">Number of events to generate</param>
  /// <param name="onTimerCompleteMessage">Event to fire when the <b>count</b> has been reached</param>
  /// <returns>The associated ORTimer</returns>
  public static ORTimer Execute(string name, GameObject listener, float interval, int count, string onTimerCompleteMessage)
  {
    return Execute(name, new GameObject[] { listener }, interval, count, onTimerCompleteMessage);
  }

  /// <summary>
  /// Default Execute method with minimal argument
  /// </summary>
  /// <param name="listeners">Objects to call event on</param>
  /// <returns>The associated ORTimer</returns>
  public static ORTimer Execute(GameObject[] listeners)
  {
    return Execute(DefaultORTimerName, listeners, TimerDefaultInterval, 1, OnTimerCompleteDefaultMessage);
  }

  /// <summary>
  /// Default Execute method with minimal argument
  /// </summary>
  /// <param name="listeners">Objects to call event on</param>
  /// <param name="onTimerCompleteMessage">Event to fire when timer should end</param>
  /// <returns>The associated ORTimer</returns>
  public static ORTimer Execute(GameObject[] listeners, string onTimerCompleteMessage)
  {
    return Execute(DefaultORTimerName, listeners, TimerDefaultInterval, 1, onTimerCompleteMessage);
  }

  /// <summary>
  /// Create a ORTimer which will trigger <b>onTimerCompleteMessage</b> events when the <b>interval</b> delay will be reached for the first time.
  /// </summary>
  /// <param name="listeners">Objects to call event on</param>
  /// <param name="interval">Duration to wait</param>
  /// <param name="onTimerCompleteMessage">Event to fire when the timer should end</param>
  /// <returns>The associated ORTimer</returns>
  public static ORTimer Execute(GameObject[] listeners, float interval, string onTimerCompleteMessage)
  {
    return Execute(DefaultORTimerName, listeners, interval, 1, onTimerCompleteMessage);
  }

  /// <summary>
  /// Create a ORTimer which will trigger <b>onTimerCompleteMessage</b> events when the <b>interval</b> delay will be reached for the <b>count</b> time.
  /// </summary>
  /// <param name="listeners">Objects to call event on</param>
  /// <param name="interval">Duration to wait</param>
  /// <param name="count">Number of events to generate</param>
  /// <param name="onTimerCompleteMessage">Event to fire when the <b>count</b> has been reached</param>
  /// <returns>The associated ORTimer</returns>
  public static ORTimer Execute(GameObject[] listeners, float interval, int count, string onTimerCompleteMessage)
  {
    return Execute(DefaultORTimerName, listeners, interval, count, onTimerCompleteMessage);
  }

  /// <summary>
  /// Default Execute method with minimal argument
  /// </summary>
  /// <param name="name">Name of the object used by ORTimer</param>
  /// <param name="listeners">Objects to call event on</param>
  /// <returns>The associated ORTimer</returns>
  public static ORTimer Execute(string name, GameObject[] listeners)
  {
    return Execute(name, listeners, TimerDefaultInterval, 1, OnTimerCompleteDefaultMessage);
  }

  /// <summary>
  /// Default Execute method with minimal argument
  /// </summary>
  /// <param name="name">Name of the object used by ORTimer</param>
  /// <param name="listeners">Objects to call event on</param>
  /// <param name="onTimerCompleteMessage">Event to fire when timer should end</param>
  /// <returns>The associated ORTimer</returns>
  public static ORTimer Execute(string name, GameObject[] listeners, string onTimerCompleteMessage)
  {
    return Execute(name, listeners, TimerDefaultInterval, 1, onTimerCompleteMessage);
  }

  /// <summary>
  /// Create a ORTimer which will trigger <b>onTimerCompleteMessage</b> events when the <b>interval</b> delay will be reached for the first time.
  /// </summary>
  /// <param name="name">Name of the object used by ORTimer</param>
  /// <param name="listeners">Objects to call event on</param>
  /// <param name="interval">Duration to wait</param>
  /// <param name="onTimerCompleteMessage">Event to fire when the timer should end</param>
  /// <returns>The associated ORTimer</returns>
  public static ORTimer Execute(string name, GameObject[] listeners, float interval, string onTimerCompleteMessage)
  {
    return Execute(name, listeners, interval, 1, onTimerCompleteMessage);
  }

  /// <summary>
  /// Create a ORTimer which will trigger <b>onTimerCompleteMessage</b> events when the <b>interval</b> delay will be reached for the <b>count</b> time.
  /// </summary>
  /// <param name="name">Name of the object used by ORTimer</param>
  /// <param name="listeners">Objects to call event on</param>
  /// <param name="interval">Duration to wait</param>
  /// <param name="count">Number of events to generate</param>
  /// <param name="onTimerCompleteMessage">Event to fire when the <b>count</b> has been reached</param>
  /// <returns>The associated ORTimer</returns>
  public static ORTimer Execute(string name, GameObject[] listeners, float interval, int count, string onTimerCompleteMessage)
  {
    // Fields are assigned after AddComponent, so Awake has already run with the component's
    // defaults. StartTimer reads mode, interval and intervals when it runs, so they must be set
    // before it is called.
    ORTimer o = CreateInstance(name);
    // Execute always uses Normal mode and the default tick and pattern message names; only the
    // completion message is configurable.
    o.mode = ORTimerMode.Normal;
    o.listeners = listeners;
    o.count = count;
    o.interval = interval;
    o.onTimerTickMessage = OnTimerTickDefaultMessage;
    o.onTimerPatterCompleteMessage = OnTimerPatternCompleteDefaultMessage;
    o.onTimerCompleteMessage = onTimerCompleteMessage;
    o.StartTimer();
    return o;
  }

  /// <summary>
  /// Create an instance (an object encapsulating the ORTimer and the associated listener) 
  /// </summary>
  /// <returns>A new instance of ORTimer</returns>
  /// <remarks>The name of the associated instance (GameObject) will exactly be <b>ORTimer</b></remarks>
  public static ORTimer CreateInstance()
  {
    return CreateInstance(DefaultORTimerName);
  }

  /// <summary>
  /// Create an instance (an object encapsulating the ORTimer and the associated listener)
  /// </summary>
  /// <param name="name">The name of the newly created object</param>
  /// <returns>A new instance of the ORTimer</returns>
  public static ORTimer CreateInstance(string name)
  {
    // Each call makes a separate GameObject in the current scene, and with destroyOnComplete the
    // timer destroys that whole object when it finishes.
    GameObject newObject = new GameObject(name);
    ORTimer o = newObject.AddComponent<ORTimer>();
    return o;
  }
  #endregion

  #region Method and member
  /// <summary>
  /// Set by StartTimer and cleared on completion or by StopTimer; Update does nothing while it is
  /// false.
  /// </summary>
  private bool _running;
  /// <summary>
  /// Copy of mode taken at StartTimer, so changing mode during a run has no effect until the timer
  /// is restarted.
  /// </summary>
  private ORTimerMode _currentMode;
  /// <summary>
  /// Counts ticks in Normal mode but full passes through intervals in PatternEvent mode; completion
  /// compares it against count.
  /// </summary>
  private int _currentCount;
  /// <summary>
  /// Index into intervals of the step being timed; stays 0 in Normal mode.
  /// </summary>
  private int _currentInterval;
  /// <summary>
  /// Time.time when the current step began.
  /// </summary>
  private float _startTime;
  /// <summary>
  /// Length in seconds of the current step, compared against the time elapsed since _startTime.
  /// </summary>
  private float _currentDuration;

  /// <summary>
  /// Is the timer running
  /// </summary>
  public bool isRunning
  {
    get{ return _running; }
  }

  /// <summary>
  /// Get the current count of the executed pattern
  /// </summary>
  public float currentCount
  {
    // The int count is exposed as a float.
    get { return _currentCount; }
  }

  /// <summary>
  /// Get the current interval. Useful when we define a pattern.
  /// </summary>
  public float currentInterval
  {
    // This is the pattern step index, not a duration, returned as a float.
    get { return _currentInterval; }
  }

  /// <summary>
  /// Get the count of interval defined in the pattern
  /// </summary>
  public int intervalsCount
  {
    // A null intervals array counts as zero steps, the same as an empty one.
    get { return intervals == null ? 0 : intervals.Length; }
  }

  /// <summary>
  /// See <see cref="ORTimerStart"/>
  /// </summary>
  public void Awake()
  {
    // Awake runs while the component is being added or loaded, so only a startOn value stored in
    // the editor or a prefab can start the timer here.
    if (startOn == ORTimerStart.Awake)
    {
      StartTimer();
    }
  }

  /// <summary>
  /// See <see cref="ORTimerStart"/>
  /// </summary>
  public void Start()
  {
    // Start runs before the component's first Update, after any code that added it has finished
    // assigning fields.
    if (startOn == ORTimerStart.Start)
    {
      StartTimer();
    }
  }

  /// <summary>
  /// Run update to update timer
  /// </summary>
  public void Update()
  {
    if (!_running)
      return;

    // Working copy of the step index, written back only after all events fire, so handlers reading
    // currentInterval during a tick still see the step that just finished.
    int nextInterval = _currentInterval;

    // Handles at most one step per frame. Restarting from Time.time, not from _startTime plus the
    // duration, drops leftover time: with interval 0.1 and a 0.35 s frame, one tick fires and the
    // next step is measured from now.
    if (Time.time - _startTime >= _currentDuration)
    {
      _startTime = Time.time;

      if (_currentMode == ORTimerMode.Normal)
      {
        // interval is re-read on every tick, so changing it while running applies from the next
        // step.
        _currentDuration = interval;
        _currentCount++;
        NotifyTickEvent();
      }
      else
      {
        // In pattern mode every step fires a tick, but count advances only when a pass wraps
        // around. Example: with intervals {1, 2}, ticks fire at 1 s and 3 s; the second also
        // raises the pattern event and adds 1 to the count, and the next step lasts 1 s again.
        NotifyTickEvent();
        nextInterval++;

        if (nextInterval >= intervalsCount)
        {
          nextInterval = 0;
          _currentCount++;
          NotifyPatternEvent();
        }
        // Loads the duration of the next step, which after a wrap is intervals[0].
        _currentDuration = intervals[nextInterval];
      }

      // Complete event always had the priority over the tick and pattern event
      if (count > 0 && _currentCount >= count)
      {
        NotifyCompleteEvent();
        // Destroy takes effect at the end of the frame, so the lines below still run on this
        // component.
        if (destroyOnComplete)
          GameObject.Destroy(this.gameObject);

        // stop timer after complete to avoid raised the event multiple time
        _running = false;
      }
      // Written back even after completion, so a stopped timer reports the step it ended on.
      _currentInterval = nextInterval;
    }
  }

  private void NotifyTickEvent()
  {
    // Each listener must be a live GameObject; a listener without a method of this name is skipped
    // because of DontRequireReceiver. The timer itself is passed as the message argument.
    foreach (GameObject listener in listeners)
      listener.SendMessage(onTimerTickMessage, this, SendMessageOptions.DontRequireReceiver);
  }

  private void NotifyPatternEvent()
  {
    foreach (GameObject listener in listeners)
      listener.SendMessage(onTimerPatterCompleteMessage, this, SendMessageOptions.DontRequireReceiver);
  }

  private void NotifyCompleteEvent()
  {
    foreach (GameObject listener in listeners)
      listener.SendMessage(onTimerCompleteMessage, this, SendMessageOptions.DontRequireReceiver);
  }

  /// <summary>
  /// Launch the timer
  /// </summary>
  public void StartTimer()
  {
    // A repeated call while running is ignored, so it does not restart the current step.
    if (_running)
      return;

    _startTime = Time.time;
    // Only the duration for the first step is chosen here; _currentCount and _currentInterval keep
    // whatever values they already had.
    _currentMode = mode;
    if (_currentMode == ORTimerMode.Normal)
    {
      _currentDuration = interval;
    }
    else
    {
      // In pattern mode a null or empty intervals array logs an error and leaves the timer
      // stopped.
      if (intervalsCount == 0)
      {
        UDebug.LogError("The pattern array must have at least one value");
        return;
      }
      _currentDuration = intervals[0];
    }
    _running = true;
  }

  /// <summary>
  /// Reset the count of the completed pattern
  /// </summary>
  public void ResetTimer()
  {
    // Only the count is reset; a running timer carries on with its current step and start time.
    _currentCount = 0;
  }

  /// <summary>
  /// Stop the timer
  /// </summary>
  public void StopTimer()
  {
    if (!_running)
      return;

    // Count and step index are kept, so a later StartTimer keeps counting toward the same count
    // unless ResetTimer is called, and step timing restarts from that call.
    _running = false;
  }
  #endregion
}

/// <summary>
/// Defines how the ORTimer will run<br>
/// <i>Normal</i> = It will run the number of intervals (count) defined previously<br>
/// <i>PatternEvent</i> = It will go thought the pattern (which time in milliseconds to wait) one or the number of times previously defined
/// </summary>
public enum ORTimerMode
{
  /// <summary>
  /// Repeats interval, and every tick counts toward count.
  /// </summary>
  Normal,
  /// <summary>
  /// Walks intervals in order, and count advances once per full pass.
  /// </summary>
  PatternEvent,
}

/// <summary>
/// Defines how the timer should start it execution
/// </summary>
public enum ORTimerStart
{
  /// <summary>
  /// As the first member this is also startOn's default, and then only an explicit StartTimer call
  /// begins timing.
  /// </summary>
  None,
  Awake,
  Start
}
