/*
 * Gives lazy static access to one MonoBehaviour of type T. The first read looks for an existing
 * object of that type in the scene and creates a new GameObject with the component only when none
 * is found. The cached field is separate for each closed generic type.
 */
using System;
using UnityEngine;

public abstract class Singleton<T> : EventDispatcher where T : MonoBehaviour
{
    
    //
    // Fields
    //
    private static T _instance;
    
    //
    // Properties
    //
    public static T instance
    {
        get
        {
            if (Singleton<T>._instance == null)
            {
                Singleton<T>._instance = (UnityEngine.Object.FindObjectOfType(typeof(T)) as T);
                if (Singleton<T>._instance == null)
                {
                    // The created object is named after the component's runtime type.
                    Singleton<T>._instance = new GameObject().AddComponent<T>();
                    Singleton<T>._instance.gameObject.name = Singleton<T>._instance.GetType().Name;
                }
            }
            return Singleton<T>._instance;
        }
    }
    
    public static bool IsDestroyed
    {
        get
        {
            // This reads the cached field without a lookup, so it is also true before instance is
            // first read; Unity's == reports destroyed objects as null.
            return Singleton<T>._instance == null;
        }
    }

}
