/*
 * Plays a list of timed points that activate, reactivate, instantiate or deactivate objects as a
 * clock advances. Update compares the clock with the point at index n and fires at most one point
 * per frame, which relies on the list being ordered by time. After the last point it either
 * disables itself, optionally deactivating its object, or resets and loops. Reset skips points
 * earlier than startTime and sets the clock there.
 */
using System.Collections.Generic;
using UnityEngine;

public class TimeLine : MonoBehaviour
{
    [System.Serializable]
    public class TimePoint
    {
        public enum Type
        {
            activate, reactivate, create, deactivate
        }
        public float time;
        public GameObject point;
        public Type type;
        public bool autoDeactivateIfNextStart;
    }
    public enum LoopType
    {
        once, loop
    }
    public float playSpeed = 1f;
    public List<TimePoint> list;
    public bool unscaledTime;
    public LoopType loopType;
    public bool autoDeactivateAllPointsWhenEnabled;
    public float startTime;
    public bool deactivateSelfIfEnd;

    /// <summary>
    /// Index of the next point to fire, reset to the first point whose time is at or after
    /// startTime.
    /// </summary>
    int n; //pointer
    bool pause;
    float clock;

    private void OnEnable()
    {
        Reset();
        if(autoDeactivateAllPointsWhenEnabled)
        {
            foreach(var i in list)
            {
                if (i.point)
                    i.point.SetActive(false);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(pause) { return; }
        // playSpeed scales the clock, and unscaledTime makes it ignore Time.timeScale.
        clock = unscaledTime ? clock + Time.unscaledDeltaTime * playSpeed : clock + Time.deltaTime * playSpeed;
        
        // Points sharing a time fire on consecutive frames, since only one is handled per frame.
        if(clock >= list[n].time)
        {
            ReadPoint();
            // A flagged point is turned off only when the point after it fires.
            if(n - 1 >= 0 && list[n-1].autoDeactivateIfNextStart && list[n-1].point != null) { list[n - 1].point.SetActive(false); }
            n++;
        }

        if(n == list.Count)
        {
            switch (loopType)
            {
                case LoopType.once:
                    enabled = false;
                    if (deactivateSelfIfEnd) { gameObject.SetActive(false); }
                    break;
                case LoopType.loop:
                    Reset();
                    break;
            }
        }
    }

    void ReadPoint()
    {
        if(list[n].point == null) { return; }
        switch (list[n].type)
        {
            case TimePoint.Type.activate:
                list[n].point.SetActive(true);
                break;
            case TimePoint.Type.reactivate:
                list[n].point.SetActive(false);
                // Switching off and then on reruns the object's OnDisable and OnEnable.
                list[n].point.SetActive(true);
                break;
            case TimePoint.Type.create:
                // Clones are spawned at this object's position and are not tracked afterwards.
                GameObject go = Instantiate(list[n].point, transform.position, Quaternion.identity);
                go.SetActive(true);
                break;
            case TimePoint.Type.deactivate:
                list[n].point.SetActive(false);
                break;
        }
    }

    public void Begin()
    {
        // Reactivates both the object and the component, since a once-timeline may have disabled
        // them at its end.
        gameObject.SetActive(true);
        enabled = true;
        Reset();
    }

    public void Pause()
    {
        pause = true;
    }

    public void Continue()
    {
        pause = false;
    }

    public void Reset()
    {
        n = 0;
        // E.g. times 0, 1 and 2 with startTime 1.5 leave n at 2 and the clock at 1.5; at least one
        // point must have a time at or after startTime.
        while(list[n].time < startTime)
        {
            n++;
        }
        clock = startTime;
    }

    public float GetClock()
    {
        return clock;
    }
}
