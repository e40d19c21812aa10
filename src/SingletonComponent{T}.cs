using UnityEngine;

public abstract class SingletonComponent<T> : CBaseComponent where T : MonoBehaviour  {
 
    // Property
    public static T Instance
    {
        get
        {
            if (_Instance)
                return _Instance;

            Debug.Log("Creating New " + typeof(T).ToString());
            GameObject aObject = new GameObject("_" + typeof(T).ToString());
            _Instance = aObject.AddComponent<T>();
            DontDestroyOnLoad(_Instance);

            return _Instance;
        }
    }
 
    // Attributes
    protected static T _Instance;
 
    // Don't allow this to be created as an instance
    protected SingletonComponent() { }
 
    // Called when the component instance is created
    // don't use Start() method
    protected virtual void Awake()
    {
        // if an instance already exists, destroy this one
        if (_Instance != null)
        {
            Destroy(this);
            return;
        }
 
        // Persist this gameObject across scenes
        DontDestroyOnLoad(this);
 
        // Assign the singleton
        _Instance = GetComponent<T>();
    }
}
