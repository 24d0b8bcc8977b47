/// <summary>
/// Part of the day a dialog or question belongs to; both means any part.
/// </summary>
public enum DayInterval
{
    start,
    both
}
