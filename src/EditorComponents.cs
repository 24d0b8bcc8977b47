/*
 * Serializable record pairing a GameObject with a type name, paths and an enabled flag.
 */
using System;
using UnityEngine;

[Serializable]
public class EditorComponents 
{
    public GameObject targetObject;
    public string selectedTypeName;
    public ApplicationPath applicationPath;
    public string path;
    /// <summary>
    /// New instances start enabled.
    /// </summary>
    public bool active = true;

    public EditorComponents()
    {
    }

}
