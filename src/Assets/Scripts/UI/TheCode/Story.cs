/*
 * Plays a list of story passages one at a time in a Text, optionally typing them out character by
 * character. Each passage may also activate, restart, spawn or deactivate a GameObject when it is
 * reached. A positive press of switchButton advances, and reaching the end or pressing skipButton
 * starts the ending: end effect, music end, and deactivation of this object after endTime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Story : MonoBehaviour {
    [System.Serializable]
    public class Passage
    {        
        [SerializeField]
        [Multiline]
        public string text;
        public GameObject obj;
        public enum Type
        {
            activate, reactivate, create, deactivate
        }
        public Type type;
    }
    public List<Passage> passageList;
    public Text text;
    public GameObject endEffect;
    public float endTime = 3;
    bool ending;

    public string switchButton = "Horizontal";
    public string skipButton = "Jump";
    public bool wordByWord=true;
    public float wordByWordGap = 0.05f;
    public float lineByLineGap = 0.3f;
    int n;
    // Use this for initialization
    void OnEnable ()
    {
        n = 0;
        // Switch(0) shows the first passage; with one passage or none it goes straight to the
        // ending.
        Switch(0);
        ending = false;
	}

    // Update is called once per frame
    void Update()
    {
        if (ending)
        {
            return;
        }
        if (Input.GetButtonDown(switchButton)&&Input.GetAxis(switchButton)>0)
        {
            Switch(1);
        }
        if (Input.GetButtonDown(skipButton))
        {
            Skip();
        }

    }
    void Switch(int count)
    {
        // Example with three passages: presses move n from 0 to 1 to 2, and the next press, with n
        // at 2, ends the story instead of advancing.
        if (n >= passageList.Count -1)
        {
            ending = true;
            if (endEffect)
                endEffect.SetActive(true);
            if (GetComponent<BgmPlayer>())
            {
                GetComponent<BgmPlayer>().End();
            }

            if (!IsInvoking("SkipAux"))
                Invoke("SkipAux", endTime);
            return;
        }

        n = n >= passageList.Count-1 ? n : n + count;

        text.gameObject.SetActive(false);
        text.gameObject.SetActive(true);

        // The text is filled 0.05 s later by Aux; IsInvoking with no argument blocks a second
        // pending Aux from rapid presses.
        if (!IsInvoking())
            Invoke("Aux", 0.05f);
        if (passageList[n].obj)
        {
            Debug.Log(passageList[n].obj.name);
            switch (passageList[n].type)
            {
                case Passage.Type.activate:
                    {
                        passageList[n].obj.SetActive(true);
                        break;
                    }
                case Passage.Type.reactivate:
                    {
                        passageList[n].obj.SetActive(false);
                        passageList[n].obj.SetActive(true);
                        break;
                    }
                case Passage.Type.create:
                    {
                        Instantiate(passageList[n].obj, transform.position, Quaternion.identity);
                        break;
                    }
                case Passage.Type.deactivate:
                    { passageList[n].obj.SetActive(false);
                        break;
                    }
            }
        }
    }
    void Skip()
    {
        if (!IsInvoking("SkipAux"))
        {
            Debug.Log("SkipStart");
            Invoke("SkipAux", endTime);
        }
        // ending makes Update ignore further input; the IsInvoking check keeps Skip and Switch
        // from scheduling two deactivations.
        ending = true;
        if (endEffect)
            endEffect.SetActive(true);
        if (GetComponent<BgmPlayer>())
        {
            GetComponent<BgmPlayer>().End();
        }

    }
    void Aux()
    {
        if (!wordByWord)
        {
            text.text = passageList[n].text;
        }
        else
        {
            text.text = string.Empty;
            // Stopping running coroutines keeps an earlier passage from typing into the cleared
            // text.
            StopAllCoroutines();
            StartCoroutine(WordByWord());
        }
    }
    void SkipAux()
    {
        gameObject.SetActive(false);
    }
    IEnumerator WordByWord()
    {
        for (int i = 0; i < passageList[n].text.Length; i++)
        {
            text.text += passageList[n].text[i];
            yield return new WaitForSeconds(wordByWordGap);
            // A newline adds lineByLineGap on top of the per-character wait; e.g. with 0.05 and
            // 0.3, a line break costs 0.35 s.
            if(passageList[n].text[i]=='\n')
                yield return new WaitForSeconds(lineByLineGap);
        }
    }
}
