/*
 * When disabled the first time, it shows the optional end effect and loads nextScene after
 * endTime; the ending flag stops later disables from scheduling again.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneController : MonoBehaviour
{
    public GameObject endEffect;
    public string nextScene = "SceneStart";
    public float endTime;
    bool ending;
    void OnDisable()
    {
        if (!ending)
        {
            ending = true;
            Invoke("LoadSceneAux", endTime);
            if (endEffect)
                endEffect.SetActive(true);
        }
    }
    void LoadSceneAux()
    {
        SceneManager.LoadScene(nextScene);
    }
}
