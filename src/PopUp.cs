/*
 * While enabled, moves TransBG to the origin and disables every active BoxCollider2D in the scene;
 * on disable it moves TransBG to (500, 500) and re-enables them all.
 */
using UnityEngine;

public class PopUp : MonoBehaviour {
    public GameObject TransBG;
    void OnEnable() {
        TransBG.transform.position = new Vector3(0, 0, 0);
        BoxCollider2D[] colliders = FindObjectsOfType<BoxCollider2D>();
        foreach (BoxCollider2D all in colliders) {
            all.enabled = false;
        }
    }

    void OnDisable() {
        TransBG.transform.position = new Vector3(500, 500, 0);
        BoxCollider2D[] colliders = FindObjectsOfType<BoxCollider2D>();
        foreach (BoxCollider2D all in colliders) {
            all.enabled = true;
        }
    }
    void Update() {

    }
}
