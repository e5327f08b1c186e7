/*
 * Runs a two-sided dialogue. On enable it fires talkBeginEvents, may pick a TalkContent by the
 * player's name, builds the sentence list from that content's text, fills both sides' name, circle
 * and portrait, and shows the first sentence. Horizontal presses step forward or back through the
 * sentences. Jump, or stepping past the last sentence, ends the talk once: end events fire, every
 * Animator under animGroup plays the end animation, and the object deactivates after endTalkDelay.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Talk : MonoBehaviour {
    [System.Serializable]
    public class Sentence
    {
        public string talkerName;
        [TextArea]
        public string content;
        [Range(0, 1)]
        public int talkSide;
        public Sprite talkerImage;
        public UnityEvent events;
    }

    //Everytime we read a sentence,the content will be generatered by splitting the talkContent.content witch '/n'.
    [Header("Content")]
    public TalkContent talkContent;
    public TalkContent[] contents;
    //Set talk content for different character.
    public string[] branches;
    public List<Sentence> sentenceList;
    [Header("Events")]
    public UnityEvent talkBeginEvents;
    public UnityEvent talkEndEvents;
    [Header("UI")]
    public Text[] talkerNameText;
    public Image[] circleImage;
    public Image[] talkerImage;
    public Text[] talkerWordsText;
    public string talkerWordsSwitchAnimName;
    public string allEndAnimeName = "End";
    public GameObject animGroup;
    public AudioClip keyPressedSound;
    [Header("Settings")]
    public float endTalkDelay;
    bool isEnding;
    int currentPassage;
    public bool autoFormPassage = true;

    //Auto call the split function.
    void OnEnable()
    {
        currentPassage = 0;
        isEnding = false;
        if (talkBeginEvents != null)
        {
            talkBeginEvents.Invoke();
        }
        // contents and branches pair by index; each branch that prefixes the player's name
        // overrides talkContent, so the last match wins and no match keeps the assigned one.
        for (int i = 0; i < contents.Length; i++)
        {
            if (Player.current.name.StartsWith(branches[i]))
            {
                talkContent = contents[i];
            }
        }
        if (talkContent != null&&autoFormPassage)
        {
            SplitPassageToSentence();
        }


        // Both sides are filled, so the UI arrays and talkContent.talkers need at least two
        // entries.
        if (talkContent != null)
        for (int i = 0; i < 2; i++)
        {
            talkerNameText[i].text = talkContent.talkers[i].characterName;
            circleImage[i].sprite = talkContent.talkers[i].circle;
            talkerImage[i].sprite = talkContent.talkers[i].image;
            talkerWordsText[i].text = string.Empty;
        }
        if (sentenceList.Count > 0)
        {
            ReadSentence(0);
        }
    }



    void Update()
    {
        if (Input.GetButtonDown("Horizontal"))
        {
            // Mathf.Sign returns 1 for zero, so a press read while the axis value is still 0 steps
            // forward.
            ReadSentence((int)Mathf.Sign(Input.GetAxis("Horizontal")));
        }
        if (Input.GetButtonDown("Jump"))
        {
            EndTalk();
        }
    }

    public void SplitPassageToSentence()
    {
        sentenceList.Clear();
        string[] s = talkContent.content.Split('\n');

        for (int i = 0; i < s.Length; i++)
        {
            // Splitting stops at the first line that starts with neither talker's name, and lines
            // after it are dropped.
            if (!s[i].StartsWith(talkContent.talkerNameInContent[0]) && !s[i].StartsWith(talkContent.talkerNameInContent[1]))
            {
                break;
            }

            int currentTalker = 0;
            // The first talker is checked first, so a line starting with both names goes to side
            // 0.
            if (s[i].StartsWith(talkContent.talkerNameInContent[0]))
            {
                currentTalker = 0;
            }
            else
            {
                currentTalker = 1;
            }

            Sentence nS = new Sentence();
            nS.talkerName = talkContent.talkers[currentTalker].characterName;
            int markIndex = s[i].IndexOf(talkContent.markBetweenNameAndWords);
            // Text after the first separator becomes the sentence; e.g. "A: Hi" with separator ":
            // " gives "Hi". Without a separator the whole line, name included, is kept.
            nS.content = markIndex < 0 ? s[i] : s[i].Substring(markIndex + talkContent.markBetweenNameAndWords.Length);
            nS.talkSide = currentTalker;
            nS.talkerImage = talkContent.talkers[currentTalker].image;

            sentenceList.Add(nS);
        }
    }

    void ReadSentence(int delta)
    {
        // Stepping back from the first sentence stays on it, so it is shown again.
        currentPassage = currentPassage + delta < 0 ? 0 : currentPassage + delta;

        if (currentPassage >= sentenceList.Count)
        {
            EndTalk();
            return;
        }

        int side = sentenceList[currentPassage].talkSide;
        Sentence s = sentenceList[currentPassage];
        talkerNameText[side].text = s.talkerName;
        talkerImage[side].sprite = s.talkerImage;
        talkerWordsText[side].text = s.content;
        // Toggling the object and playing the switch animation restarts it for each new sentence.
        if (talkerWordsText[side].GetComponent<Animator>() != null)
        {
            talkerWordsText[side].gameObject.SetActive(false);
            talkerWordsText[side].gameObject.SetActive(true);
            talkerWordsText[side].GetComponent<Animator>().Play(talkerWordsSwitchAnimName);
        }
        if (keyPressedSound != null)
        {
            if (GetComponent<AudioSource>() == null)
            {
                // The AudioSource is added on first need and reused afterwards.
                gameObject.AddComponent<AudioSource>();
            }
            GetComponent<AudioSource>().clip = keyPressedSound;
            GetComponent<AudioSource>().Play();
        }
    }
    void EndTalk()
    {
        if (isEnding)
        {
            return;
        }
        isEnding = true;
        if (talkEndEvents != null)
        {
            talkEndEvents.Invoke();
        }

        Animator[] anims = animGroup.gameObject.GetComponentsInChildren<Animator>();
        foreach (Animator anim in anims)
        {
            anim.Play(allEndAnimeName);
        }

        if (!IsInvoking())
            Invoke("EndTalkAux", endTalkDelay);
    }
    void EndTalkAux()
    {
        gameObject.SetActive(false);
    }
}
