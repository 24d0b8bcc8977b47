/// <summary>
/// How a prompt's key runs its actions: at once on a press, or after the key is held for a time.
/// </summary>
public enum KeyAction
{
    Press,
    Hold,
}
