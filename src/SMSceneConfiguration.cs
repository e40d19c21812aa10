using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The SceneConfiguration contains all available levels and app screens for
/// an application.
/// </summary>
public class SMSceneConfiguration : ScriptableObject
{
    /// <summary>
    /// Default category for newly added scenes.
    /// </summary>
    public enum SMSceneCategory
    {
        Ignore,  // Ignore and don't manage or include this scene.
        Screen,  // An application screen that is not a level.
        Level    // A level that adopts the SMLevel class.
    };

    public bool activeConfiguration = false;
    public string[] levels = new string[0];
    public string[] screens = new string[0];
    public string firstScreen;
    public string firstScreenAfterLevel;
    public string _guid;

    /// <summary>
    /// Change the category for a scene.
    /// </summary>
    public void ChangeCategory(string sceneId, SMSceneCategory category)
    {
        // First screens must be screens, so moving a scene to any other category clears those
        // references.
        if (category != SMSceneCategory.Screen)
        {
            // Clear first screen if necessary.
            if (sceneId == this.firstScreen)
            {
                this.firstScreen = null;
            }
            if (sceneId == this.firstScreenAfterLevel)
            {
                this.firstScreenAfterLevel = null;
            }
        }

        // The scene is taken out of whichever list holds it and appended to the list for its new
        // category. Ignore only removes it, and re-applying the same category moves it to the end.
        var levelIdx = System.Array.IndexOf(this.levels, sceneId);
        var screenIdx = System.Array.IndexOf(this.screens, sceneId);

        if (levelIdx > -1 || category == SMSceneCategory.Level)
        {
            var levelList = new List<string>(this.levels);

            if (levelIdx > -1)
            {
                levelList.RemoveAt(levelIdx);
            }
            if (category == SMSceneCategory.Level)
            {
                levelList.Add(sceneId);
            }

            this.levels = levelList.ToArray();
        }
        if (screenIdx > -1 || category == SMSceneCategory.Screen)
        {
            var screenList = new List<string>(this.screens);

            if (screenIdx > -1)
            {
                screenList.RemoveAt(screenIdx);
            }
            if (category == SMSceneCategory.Screen)
            {
                screenList.Add(sceneId);
            }

            this.screens = screenList.ToArray();
        }
    }

    /// <summary>
    /// Indices are into levels. Index is the position after the item is removed, so moving 0 to 2
    /// in [a,b,c] gives [b,c,a]. Out-of-range indices throw.
    /// </summary>
    public void MoveTo(int oldIndex, int index)
    {
        if (oldIndex == index) return;

        var list = new List<string>(this.levels);
        var item = list[oldIndex];
        list.RemoveAt(oldIndex);

        if (index == list.Count)
        {
            list.Add(item);
        }
        else
        {
            list.Insert(index, item);
        }

        this.levels = list.ToArray();
    }
}
