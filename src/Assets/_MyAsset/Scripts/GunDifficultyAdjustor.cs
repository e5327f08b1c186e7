/*
 * On enable, overrides the cooldown, shot count and speed of the GunSystem on the same object with
 * the entries for the current difficulty, counted from 1, so difficulty 2 reads index 1. Arrays
 * with one or no entries leave that value unchanged.
 */
using UnityEngine;

public class GunDifficultyAdjustor : MonoBehaviour {

    public float [] cdGroup;
    public int [] onceShotCountGroup;
    public float [] speedGroup;

    void OnEnable()
    {
        GunSystem g = this.GetComponent<GunSystem>();
        if (cdGroup.Length > 1)
        {
            g.cd = cdGroup[GameManager.currentDifficulty - 1];
        }
        if (onceShotCountGroup.Length > 1)
        {
            g.onceShotCount = onceShotCountGroup[GameManager.currentDifficulty - 1];
        }
        if(speedGroup.Length > 1)
        {
            g.speed = speedGroup[GameManager.currentDifficulty - 1];
        }
    }
}
