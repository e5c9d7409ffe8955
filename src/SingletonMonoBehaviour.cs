/*
 * Caches one scene-found instance of T on first Instance access and runs its Init once before
 * returning it.
 */
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviourWithInit where T : MonoBehaviourWithInit
{
    private static T _instance = null;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = (T)FindObjectOfType(typeof(T));

                if (_instance == null)
                {
                    Debug.LogError(typeof(T) + " is nothing");
                }
                else
                {
                    _instance.InitIfNeeded();
                }
            }

            return _instance;
        }
    }

    protected sealed override void Awake()
    {
        // Reading Instance here finds and initializes the instance if none is cached; a duplicate
        // only logs an error and stays active.
        if (this != Instance)
        {
            Debug.LogError(typeof(T) + " is duplicated");
            return;
        }
    }
}
