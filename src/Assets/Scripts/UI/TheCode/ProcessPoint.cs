/*
 * One timed step for ProcessController: on enable it restarts its clock, and after
 * timeBeforeSelfDeactivate seconds, scaled or unscaled, it either deactivates itself or stays
 * active and sends OnProcessEnd to its controller directly. A value of zero or less never times
 * out, so the step ends only when something else disables it.
 */
using UnityEngine;

public class ProcessPoint : MonoBehaviour
{
    public enum State{ isWaiting, isStarting,isStarted, isEnding, isEnded }
    [HideInInspector]
    public State state;
    [HideInInspector]
    public ProcessController processController;
    public float timeBeforeSelfDeactivate;
    public bool unscaledTime;
    float clock;
    public bool deactivateSelfWhenTimeUp = true;
    bool end;

    void OnEnable()
    {
        clock = 0;
        end = false;
    }
    void Update()
    {
        if (end)
        {
            return;
        }

        if (timeBeforeSelfDeactivate > 0)
        {
            clock += unscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
            if (clock >= timeBeforeSelfDeactivate)
            {
                end = true;
                if (deactivateSelfWhenTimeUp)
                {
                    gameObject.SetActive(false);
                }
                else
                {
                    if (processController)
                    {
                        processController.SendMessage("OnProcessEnd", this, SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
        }
    }
    void OnDisable()
    {
        // Reports an early disable and a timed self-deactivation, but skips the case where Update
        // already sent the report, so the controller is told once.
        if (processController && (!end || deactivateSelfWhenTimeUp))
        {
            processController.SendMessage("OnProcessEnd", this, SendMessageOptions.DontRequireReceiver);
        }
    }
    void ProcessStart(ProcessController p)
    {
        processController = p;
    }
}
