/*
 * Loads a scene time seconds after being enabled, or after one of its public methods reschedules
 * through OnEnable. It loads either the active scene or sceneName, optionally destroying the
 * current player right after the load request.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
    public enum Type { LoadSceneByName, ReloadCurrent }
    public Type type;
    public string sceneName;
    public float time;
    public bool destroyPlayer;

    public string[] sceneNameBranches;
    public string[] playerNameList = new string[] { "Ixya", "Ode","Lamentina" };
    public void OnEnable()
    {
        Invoke("LoadSceneAux", time);
    }
    void LoadSceneAux()
    {
        SceneManager.LoadScene(type == Type.ReloadCurrent ? SceneManager.GetActiveScene().name : sceneName);
        if (destroyPlayer && Player.current)
        {
            Destroy(Player.current.gameObject);
        }

    }
    public void LoadScene()
    {
        OnEnable();
    }
    public void LoadSceneByName(string Name)
    {
        sceneName = Name;
        OnEnable();
    }
    public void RestartCurrentScene()
    {
        sceneName = SceneManager.GetActiveScene().name;
        OnEnable();
    }
    public void LoadSceneByPlayerName()
    {
        // playerNameList and sceneNameBranches are matched by index; each prefix that matches the
        // player's name schedules a load, and every scheduled load reads the sceneName set last.
        for (int i = 0; i < playerNameList.Length; i++)
        {
            if (Player.current.name.StartsWith(playerNameList[i]))
            {
                LoadSceneByName(sceneNameBranches[i]);
            }
        }
    }
}
