/*
 * Spins the object about its z axis by Speed degrees each frame.
 */
using System;
using UnityEngine;

public class RotateIndicator : MonoBehaviour {
    [Range(-10, 10)]
    public float Speed;
    void Start() {
    }
    void Update() {
        transform.Rotate(Vector3.forward * Speed);
    }
}
