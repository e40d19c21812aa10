/*
 * Loads the named scene additively on start, then destroys its own object.
 */
using UnityEngine;
//File Version: v0.0.0

public class CAutoLoad : MonoBehaviour
{
    public string LoadScene = "scn_Login";

    void Start()
    {
        Application.LoadLevelAdditive(LoadScene);
        Destroy(gameObject);
    }
}
