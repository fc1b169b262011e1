/*
 * Keeps its GameObject alive across scene loads by marking it at Awake.
 */
using UnityEngine;

public class PersistentObject : MonoBehaviour {
    void Awake() {
        DontDestroyOnLoad(gameObject);
    }
}
