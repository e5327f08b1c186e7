/*
 * Keeps the chosen background index in a static so it outlives this component. In battle, Start
 * activates that background and destroys every inactive one. Outside battle, ChangeBg shows a
 * transition effect and then swaps backgrounds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RandomModeBgSelector : MonoBehaviour {
    public GameObject[] bgGroup;
    public GameObject bgChangeEffect;
    public bool inBattle;
    public static int selectedBgNumber;
    public float bgChangeGap = 1f;
	// Use this for initialization
	void Start () {
		if(inBattle)
        {
            bgGroup[selectedBgNumber].SetActive(true);
            // Runs after the selection is activated, so the chosen background survives the destroy
            // pass.
            for (int i = 0; i < bgGroup.Length; i++)
            {
                if (!bgGroup[i].activeSelf)
                    Destroy(bgGroup[i]);
            }
        }
	}

    public void ChangeBg(int number)
    {
        StartCoroutine(BgChange(number));
    }

    IEnumerator BgChange(int change)
    {
        bgChangeEffect.SetActive(true);
        // The swap happens at bgChangeGap / 1.4, e.g. about 0.71 s for a gap of 1.
        yield return new WaitForSeconds(bgChangeGap / 1.4f);
        bgGroup[selectedBgNumber].SetActive(false);
        bgGroup[change].SetActive(true);
        selectedBgNumber = change;
    }

}
