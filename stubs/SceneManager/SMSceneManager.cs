// Stand-in for the Scene Manager plug-in's SMSceneManager (plain, for running the app on .NET).
using UnityEngine;

public class SMSceneManager : MonoBehaviour
{
    // Resources path of the transition prefab LoadScreen(string) uses; set by the host.
    public static string DefaultTransitionPrefab = string.Empty;

    public void LoadScreen(string p_strScreenId)
    {
        LoadScreen(p_strScreenId, DefaultTransitionPrefab);
    }

    public void LoadScreen(string p_strScreenId, string p_strTransitionPrefab)
    {
        GameObject t_Prefab = Resources.Load<GameObject>(p_strTransitionPrefab);
        if (t_Prefab == null)
        {
            Debug.LogError("SMSceneManager: no transition prefab '" + p_strTransitionPrefab + "'; loading '" + p_strScreenId + "' at once");
            Application.LoadLevel(p_strScreenId);
            return;
        }

        GameObject t_go = (GameObject)Instantiate(t_Prefab);
        SMTransition t_Transition = t_go.GetComponent<SMTransition>();
        t_Transition.screenId = p_strScreenId;
        DontDestroyOnLoad(t_go);
    }
}
