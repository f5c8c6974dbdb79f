/*
 * Keeps one audio object alive across scene loads and removes any later duplicates.
 */
using UnityEngine;

public class AudioBackgroundScript : MonoBehaviour {
    public static AudioBackgroundScript Instance; //singleton

    private void Awake() {
        if (Instance == null) {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        } else if (Instance != this) {
            // Destroys the whole duplicate GameObject, not just this component.
            Destroy(gameObject);
        }
    }
}
