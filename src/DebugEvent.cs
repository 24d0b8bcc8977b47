/*
 * Forwards a text message from a scene component to Unity's console log.
 */
using System;
using UnityEngine;

public class DebugEvent : MonoBehaviour {
    public void DebugOut(String message) {
        Debug.Log(message);
    }
}
