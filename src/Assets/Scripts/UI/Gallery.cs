/*
 * Builds the character gallery. Start makes one button per entry in characterList. Each click
 * shows that character's image, name, introduction and circles, then fires
 * clickButtonGeneralEvent. A character that is not unlocked is shown as lockedCharacter. The first
 * view is originalCharacter.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Assertions;

public class Gallery : MonoBehaviour
{
    public List<CharacterInfo> characterList;
    public GameObject characterButton;
    public Transform characterButtonGroup;
    public Image characterImage;
    public Text characterNameText;
    public Text characterIntroText;
    public Image[] circles;
    public UnityEvent clickButtonGeneralEvent;
    public CharacterInfo originalCharacter;
    public CharacterInfo lockedCharacter;

    void Start()
    {
        for(int i = 0; i < characterList.Count; i++)
        {
            var g = Instantiate(characterButton, characterButtonGroup);
            var ci = characterList[i];
            // A character counts as unlocked if its unlocked flag is set or PlayerPrefs holds its
            // unlocker key. Otherwise its button and its details come from lockedCharacter.
            if (!ci.unlocked && !PlayerPrefs.HasKey(ci.unlocker))
            {
                ci = lockedCharacter;
            }
            g.GetComponentInChildren<Text>().text = ci.characterName;
            g.SetActive(true);
            // The local ci is declared inside the loop body, so each lambda captures that
            // iteration's character, not the last one.
            g.GetComponent<Button>().onClick.AddListener(() => ClickcharacterButton(ci));
            g.GetComponent<Button>().onClick.AddListener(clickButtonGeneralEvent.Invoke);
                
        }

        // This shows a starting character without a click, so clickButtonGeneralEvent does not
        // fire here.
        ClickcharacterButton(originalCharacter);
    }

    /// <summary>
    /// Every circle image gets the character's sprite and color.
    /// </summary>
    public void ClickcharacterButton(CharacterInfo ci)
    {
        characterImage.sprite = ci.image;
        characterNameText.text = ci.characterName;
        characterIntroText.text = ci.introduction;
        foreach (var im in circles)
        {
            im.sprite = ci.circle;
            im.color = ci.circleColor;
            // Turning each object off and on again reruns its disable and enable callbacks, for
            // example to restart effects that react to enabling.
            im.gameObject.SetActive(false);
            im.gameObject.SetActive(true);
        }

        characterImage.gameObject.SetActive(false);
        characterImage.gameObject.SetActive(true);
    }
}
