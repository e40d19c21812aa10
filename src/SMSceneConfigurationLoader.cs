using UnityEngine;

/// <summary>
/// Scene configuration loader
/// </summary>
/// <description>
/// Loads the scene configuration at startup, reading from
/// persistant storage. Scene configuration is made global via this static
/// loader class.
/// </description>
public class SMSceneConfigurationLoader
{
    /// <summary>
    /// Load the active configuration for this scene.
    /// </summary>
    /// <param name="directory">Directory to load configurations from.</param>
    public static SMSceneConfiguration LoadActiveConfiguration(string directory)
    {
        // Every SMSceneConfiguration asset under this Resources path is loaded. The first one
        // flagged active is returned, so with several flagged the pick depends on load order.
        var configurations
            = Resources.LoadAll(directory, typeof(SMSceneConfiguration));

        foreach (SMSceneConfiguration sc in configurations)
        {
            if (sc.activeConfiguration) return sc;
        }

        // If no "official" configuration is defined, just return null and
        // don't bother to load a fake config.
        Debug.LogError("No active scene configuration found at " + directory);
        // Callers must handle a null configuration.
        return null;
    }
}
