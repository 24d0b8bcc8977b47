/// <summary>
/// A scene component whose state is kept in data files: Save/Load at run time, EditorSave/EditorLoad
/// against a folder chosen in the editor.
/// </summary>
public interface ISavable
{
    void Save();
    void Load();
    void EditorSave(string path);
    void EditorLoad(string path);
}
