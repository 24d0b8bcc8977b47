/*
 * Only EditorSave does anything: it writes the serialized character progress to a file named after
 * its characterName in the given folder, and the other methods are empty.
 */
using System.IO;
using UnityEngine;

public class SaveCharacterProgress : MonoBehaviour, ISavable
{
    [SerializeField] private CharacterProgressData _characterProgressData;

    public void EditorLoad(string path)
    {
        
    }

    public void EditorSave(string path)
    {
        SaveSystem saveSystem = new SaveSystem();
        saveSystem.Save(_characterProgressData, Path.Combine(path, _characterProgressData.characterName));
    }

    public void Load()
    {
        
    }

    public void Save()
    {

    }
}
