/*
 * Gives each type T one lazily found instance. The first Instance read searches the scene and
 * caches the result per closed generic type.
 */
using UnityEngine;

public class FKSingleton<T> : MonoBehaviour where T : MonoBehaviour {

	protected static T instance;
	
    public static T Instance {
        get {
            if (FKSingleton<T>.instance == null) {
                FKSingleton<T>.instance = (T) FindObjectOfType(typeof(T));
     
                if (FKSingleton<T>.instance == null) {
                    // If none exists, this logs and returns null, and the next read searches
                    // again.
                    Debug.LogError("An instance of " + typeof(T) + " is needed in the scene, but there is none.");
                }
            }
     
            return FKSingleton<T>.instance;
        }
    }
}
