/*
 * Shows elapsed whole seconds, truncated so 3.9 shows 3; when a TimeLine is set, its clock
 * replaces this object's own counter.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyMovementDesignAux : MonoBehaviour
{
    public TimeLine timeLine;
    public Text timeText;
    private float clock;
    void Update()
    {
        clock += Time.deltaTime;
        timeText.text = ((int)clock).ToString();

        if (timeLine)
        {
            timeText.text = ((int)timeLine.GetClock()).ToString();
        }
    }

}
