/*
 * One selectable skill in the skill tree. Selections live in PlayerPrefs slots named
 * playerSkillKeyWord plus an index below maxSelectableSkillCount; an empty string marks a free
 * slot, and a skill is identified by its GameObject's name. Clicking toggles this skill in or out
 * of those slots and refuses to add once maxSkillCount are taken. Hovering fills the shared
 * SkillTreeUiPanel with this skill's details, and a child Text is shown as the selected marker.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class SkillButton : MonoBehaviour, IPointerEnterHandler {
    public string skillName;

    [SerializeField]
    [Multiline]
    public string skillInfo;
    public Sprite skillImage;
    public enum Type
    {
        A,B,C,D
    }
    public Type type;
    public GameObject skill;

    public int unlockLevel;

    public int state;

    // Use this for initialization
    void Start() {
        // A skill above the stored Level is locked: the button stops responding and any saved
        // selection of it is dropped.
        if (PlayerPrefs.GetInt("Level") < unlockLevel)
        {
            GetComponent<Button>().interactable = false;
            DeleteSkill(skill);
        }
    }
    public void OnEnable()
    {
        // The refresh runs 0.1 s later and relies on SkillTreeUiPanel.current being set.
        Invoke("UpdateUiAux", 0.1f);
    }

    public void ClickSkillButton()
    {
        // Example with maxSkillCount 4: with three slots filled an unselected skill is added; with
        // four filled it is refused.
        if (IsSkillSelected(skill))
        {
            GetComponentInChildren<Text>(true).enabled = false;
            DeleteSkill(skill);
            UpdateUi();
            Debug.Log("chongfu");
        }
        else if (GetSkillCount() < SkillTreeUiPanel.maxSkillCount)
            {
                GetComponentInChildren<Text>(true).enabled = true;
                AddSkill(skill);
                UpdateUi();
                Debug.Log("tianjia");
            }
        else
            {
                // Turning the text object off and on again restarts it, so the limit message shows
                // anew on every refused click.
                SkillTreeUiPanel.current.skillCountMaxText.gameObject.SetActive(false  );
                SkillTreeUiPanel.current.skillCountMaxText.gameObject.SetActive(true);
                Debug.Log("man");
            }
    }
    public void OnPointerEnter(PointerEventData ped)
    {
        UpdateUi();

    }
    void UpdateUi()
    {
        SkillTreeUiPanel.current.skillCountText.text = "Current Skill Count : " + GetSkillCount();
        SkillTreeUiPanel.current.skillCountMaxText.text = "Max Skill Count : " + SkillTreeUiPanel.maxSkillCount;
        SkillTreeUiPanel.current.skillName.text = "Name : "+skillName;
        SkillTreeUiPanel.current.skillInfo.text = skillInfo;
        SkillTreeUiPanel.current.skillType.text = "Type : " + type.ToString();
        SkillTreeUiPanel.current.state.text = "State : " +(state==0?"Light":"Shadow") ;
        SkillTreeUiPanel.current.unlockLevel.text = "Unlock Level : " + unlockLevel;
    }
    void UpdateUiAux()
    {
        SkillTreeUiPanel.current.skillCountText.text = "Current Skill Count : " + GetSkillCount();
        SkillTreeUiPanel.current.skillCountMaxText.text = "Max Skill Count : " + SkillTreeUiPanel.maxSkillCount;
        GetComponentInChildren<Text>(true).enabled=IsSkillSelected(skill);
    }
    void AddSkill(GameObject ts)
    {
        for (int i = 0; i < SkillTreeUiPanel.maxSelectableSkillCount; i++)
        {
            // Writes into the first empty slot only; if all slots are taken, nothing is stored.
            if (PlayerPrefs.GetString(SkillTreeUiPanel.playerSkillKeyWord + i) == string.Empty)
            {
                PlayerPrefs.SetString(SkillTreeUiPanel.playerSkillKeyWord + i, ts.name);
                break;
            }
        }
        PlayerPrefs.Save();
    }
    void DeleteSkill(GameObject ts)
    {
        for (int i = 0; i < SkillTreeUiPanel.maxSelectableSkillCount; i++)
        {
            if (PlayerPrefs.GetString(SkillTreeUiPanel.playerSkillKeyWord + i) == ts.name)
            {
                // Deleting the key leaves it reading as an empty string, since GetString returns
                // that for a missing key, so the slot counts as free again.
                PlayerPrefs.DeleteKey(SkillTreeUiPanel.playerSkillKeyWord + i);
                break;
            }
        }
        PlayerPrefs.Save();
    }
    bool IsSkillSelected(GameObject ts)
    {
        for (int i = 0; i < SkillTreeUiPanel.maxSelectableSkillCount; i++)
        {
            if (PlayerPrefs.GetString(SkillTreeUiPanel.playerSkillKeyWord + i) == ts.name)
            {
                return true;
            }
        }
        return false;
    }
    int GetSkillCount()
    {
        int counter = 0;

        for (int i = 0; i < SkillTreeUiPanel.maxSelectableSkillCount; i++)
        {
            if (PlayerPrefs.GetString(SkillTreeUiPanel.playerSkillKeyWord + i) != string.Empty)
            {
                counter++;
            }
        }
        return counter;
    }
}
