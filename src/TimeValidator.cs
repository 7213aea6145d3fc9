/*
 * Checks the device clock against a network time service and keeps the difference. Init creates
 * one persistent object, and Start and every focus change run ValidateTime, which fetches the
 * server timestamp with a one-second limit per server. A difference within five seconds counts as
 * zero; a larger one is averaged into TimeOffset, which GetRealTime subtracts from the local
 * clock. TimeBasedAction runs work at once when validated, or queues it until a check finishes.
 * IsNewDay compares the adjusted time with the saved sign-in stamp.
 */
using UnityEngine;
using System;
using System.Collections;
using LitJson;

public class TimeValidator : MonoBehaviour
{
    private const string ObJ_NAME = "TimeValidator_UNDESTROY_GAMEOBJECT";
    private static string[] Servers = new[]
    {
        "http://api.m.taobao.com/rest/api3.do?api=mtop.common.getTimestamp"
    };

    private static TimeValidator _instance = null;
    public static TimeValidator Instance { get { return _instance; } }

    /// <summary>
    /// Clock differences up to this many seconds are treated as no difference.
    /// </summary>
    private const double cheatingOffset = 5; // Seconds

    /// <summary>
    /// Local UTC minus server time in seconds, averaged over the servers that answered; a positive
    /// value means the device runs ahead.
    /// </summary>
    private double offsetSeconds = 0d;
    private bool validated = false;

    private bool popupActivated = false;

    private Action QueuedEvent;


    public static void Init()
    {
        CreateDelegateObj();
    }
    /// <summary>
    /// Creates All needed Objects / Components to work
    /// </summary>
    private static void CreateDelegateObj()
    {
        // A second Init throws, so it must run only once while the object exists.
        if (FindObjectOfType<TimeValidator>() == null)
        {
            GameObject remoteSettingDelegate = new GameObject(ObJ_NAME);
            remoteSettingDelegate.AddComponent<TimeValidator>();
            GameObject.DontDestroyOnLoad(remoteSettingDelegate);
        }
        else
        {
            throw new Exception("Already have RemoteSettings Gameobject");
        }
    }

    void Awake()
    {
        _instance = this;
    }

    void Start()
    {
        CheckTime();
    }

    public bool IsValidated
    {
        get { return validated; }
    }
    public double TimeOffset
    {
        get { return offsetSeconds; }
    }

    public void CheckTime(Action _successAction = null, Action _failAction = null)
    {
        StartCoroutine(ValidateTime(_successAction, _failAction));
    }

    public void TimeBasedAction(System.Action _function, bool shouldShowBlocker = true)
    {
        // Work queued while unvalidated runs once, when a later check ends, and is then cleared.
        if (IsValidated)
        {
            // Run Now
            _function();
        }
        else
        {
            // Run after validated
            QueuedEvent += _function;
        }
    }

    public DateTime GetRealTime()
    {
        // Turns the local clock into server time: a device 90 seconds ahead has offset 90, so 90
        // seconds are subtracted.
        return DateTime.Now.AddSeconds(-TimeOffset);
    }

    private IEnumerator ValidateTime(Action _successAction, Action _failAction)
    {
        bool connectionSuccess = false;
        float timer = 0f;
        int successfulConnections = 0;
        double additiveOffsetSeconds = 0d;

        // Cleared so that TimeBasedAction calls made during the check are queued.
        validated = false;

        for (int i = 0; i < Servers.Length; i++)
        {
            timer = 0f;

            #region Check Server Time

            WWW www = new WWW(Servers[i]);

            bool failed = false;
            while (!www.isDone)
            {
                validated = false;

                timer += Time.deltaTime;

                // Gives each server one second of frame time, summed from deltaTime, before
                // disposing the request.
                if (timer > 1f)
                {
                    www.Dispose();
                    failed = true;
                    break;
                }

                yield return null;
            }

            #endregion

            if (!failed && www != null && string.IsNullOrEmpty(www.error))
            {
                DateTime serviceTime = System.DateTime.Now;
                // Unix epoch in local time. Adding the millisecond timestamp and converting to UTC
                // gives the server time. A body that does not parse counts as a failed server.
                var utc = TimeZone.CurrentTimeZone.ToLocalTime
                                  (new DateTime(1970, 1, 1));
                try
                {
                    string serverTimeStr = JsonMapper.ToObject(www.text)["data"]["t"].ToString();
                    serviceTime = utc.AddMilliseconds(Convert.ToDouble(serverTimeStr));
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                    // A body that fails to parse skips this server without counting it.
                    continue;
                }

                serviceTime = serviceTime.ToUniversalTime();
                DateTime localUTC = DateTime.UtcNow;
                var offset = (float) (localUTC - serviceTime).TotalSeconds;
                // Within tolerance the clock is accepted: the offset is zero, the success callback
                // and the queue run, and the coroutine ends.
                if (Mathf.Abs(offset) <= cheatingOffset)
                {
                    Debug.Log("localUTC:" + localUTC);
                    Debug.Log("serverTime:" + serviceTime);
                    _successAction?.Invoke();

                    offsetSeconds = 0d;
                    validated = true;
                    if (QueuedEvent != null)
                    {
                        QueuedEvent();
                        QueuedEvent = null;
                    }

                    if (popupActivated)
                    {
                        popupActivated = false;
                    }

                    yield break; // Break Coroutine
                }

                // Out-of-tolerance offsets are summed so the average can be taken after the loop.
                additiveOffsetSeconds += offset;
                successfulConnections++;
                connectionSuccess = true;
            }
            else
            {
                Debug.Log("Failed to connect to " + Servers[i]);
            }
        }

        if (connectionSuccess)
        {
            // A server answered but outside tolerance, so the fail callback runs before the offset
            // is stored.
            _failAction?.Invoke();

            // Averages the offsets: answers of +100 and +110 seconds give 105.
            offsetSeconds = additiveOffsetSeconds / (double) successfulConnections;
            validated = true;

            if (QueuedEvent != null)
            {
                QueuedEvent();
                QueuedEvent = null;
            }

            if (popupActivated)
            {
                popupActivated = false;
            }

            Debug.Log("Time Offset = " + offsetSeconds);
            Debug.Log("Now Service Time:" + GetRealTime().ToString());
        }
        else
        {
            // No server answered, so the success callback runs and the offset is zero. However,
            // validated stays false, so later TimeBasedAction calls keep queuing until a check
            // succeeds.
            _successAction?.Invoke();

            offsetSeconds = 0d;
            if (QueuedEvent != null)
            {
                QueuedEvent();
                QueuedEvent = null;
            }

            if (popupActivated)
            {
                popupActivated = false;
            }
        }
        if (QueuedEvent != null)
        {
            QueuedEvent();
            QueuedEvent = null;
        }

        if (popupActivated)
        {
            popupActivated = false;
        }
    }

    void OnApplicationFocus(bool focus)
    {
        // Runs on both gaining and losing focus, since the flag is not checked.
        CheckTime();
    }

    /// <summary>
    /// Check newDay
    /// </summary>
    public bool IsNewDay()
    {
        var oldTimeStamp = Helper.GetTime(SaveData.playerData.SignInTimeStamp);
        var newTimeStamp = GetRealTime();
        // Compares calendar days, not 24-hour spans. A sign-in on the last day of one year and a
        // check on the first day of the next return true, while two times on the same day return
        // false.
        if ((newTimeStamp.Year)>(oldTimeStamp.Year))
        {
            return true;
        }
        else
        {
            return (newTimeStamp.Year == oldTimeStamp.Year)&& (newTimeStamp.DayOfYear > oldTimeStamp.DayOfYear);
        }
    }
}
