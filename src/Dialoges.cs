/*
 * Describes characters' dialog progress and keeps it as per-character files under
 * persistentDataPath/Characters. Question and CharacterProgressData are serializable records;
 * CharacterProgress seeds the Characters folder from StreamingAssets once, then loads and saves a
 * character's data through SaveSystem by name.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

#region CharacterDataType
[System.Serializable]
public class Question
{
    public bool isOpenAction;
    public DayInterval dayInterval;
    public string title;
    public string prefabPath;

    [HideInInspector] public string code;
    [HideInInspector] public bool isWasSelected = false;
    public void CreateCode()
    {
        // Key used to find a question again: title "Hi" with prefabPath "A/B" gives "Hi/A/B"; two
        // questions with the same pair share a code.
        code = title + "/" + prefabPath;
    }
}

[System.Serializable]
public class CharacterProgressData
{
    public string characterName;
    public string mainDialogPath;
    public string familiarDialogPath;
    public Question[] staticQuestionPaths;

    [HideInInspector] public bool isFamiliar;
    [HideInInspector] public List<Question> dayQuestions;
    [HideInInspector] public List<Question> savedQuestions;

    public void AddSavedQuestion(Question question)
    {
        savedQuestions.Add(question);
    }

    public void RemoveSavedQuestion(string code)
    {
        foreach (var question in savedQuestions)
        {
            if (question.code == code)
            {
                // Returning right after Remove matters, since going on with the foreach after
                // changing the list would throw; only the first question with the code is removed.
                savedQuestions.Remove(question);
                return;
            }    
        }
    }

    public void RemoveSavedQuestion(Question question)
    {
        savedQuestions.Remove(question);
    }
}
#endregion

public class CharacterProgress
{
    #region Main methods
    /// <summary>
    /// Static, so after the first construction later instances skip the folder check until
    /// ClearGlobalData resets it.
    /// </summary>
    private static bool _isCreated = false;
    public CharacterProgress()
    {
        if (_isCreated)
            return;

        // Copies only when the folder is missing, so existing progress files are not overwritten
        // here.
        if (!Directory.Exists(Path.Combine(Application.persistentDataPath, "Characters")))
        {
            CopyDirectory(
                Path.Combine(Application.streamingAssetsPath, "Characters"),
            Path.Combine(Application.persistentDataPath, "Characters"));
        }

        _isCreated = true;
    }

    /// <summary>
    /// Recursive copy of files and subfolders; destination folders are created as needed and
    /// existing files are replaced when overwrite is true.
    /// </summary>
    private void CopyDirectory(string sourceDir, string destDir, bool overwrite = true)
    {
        if (!Directory.Exists(destDir))
        {
            Directory.CreateDirectory(destDir);
        }

        // Копируем файлы
        foreach (string file in Directory.GetFiles(sourceDir))
        {
            string fileName = Path.GetFileName(file);
            string destFile = Path.Combine(destDir, fileName);
            File.Copy(file, destFile, overwrite);
        }

        // Рекурсивно копируем поддиректории
        foreach (string subDir in Directory.GetDirectories(sourceDir))
        {
            string dirName = Path.GetFileName(subDir);
            string destSubDir = Path.Combine(destDir, dirName);
            CopyDirectory(subDir, destSubDir, overwrite);
        }
    }

    public CharacterProgressData GetCharacterProgressData(string characterName)
    {
        SaveSystem saveSystem = new();
        // The file path is the character name with no extension added.
        return saveSystem.Load<CharacterProgressData>(Path.Combine(Application.persistentDataPath, "Characters", characterName));
    }

    public void SetCharacterProgressData(CharacterProgressData characterProgressData)
    {
        SaveSystem saveSystem = new();
        saveSystem.Save(characterProgressData, Path.Combine(Application.persistentDataPath, "Characters", characterProgressData.characterName));
    }
    #endregion

    #region Except methods
    public static void ClearGlobalData()
    {
        _isCreated = false;
    }
    #endregion
}
