/// <summary>
/// Which of the application's data folders an editor path is relative to.
/// </summary>
public enum ApplicationPath
{
    streamingAssetsPath,
    persistentDataPath
}
