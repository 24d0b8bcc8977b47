using System;

/// <summary>
/// A named addition to one of BikeController's bonus sums. A class, so an entry can be changed in
/// place in its list; equal by name and value, so Contains finds a matching entry.
/// </summary>
[Serializable]
public class Bonus
{
    public string bonusName;
    public float addValue;

    public override bool Equals(object obj)
    {
        return obj is Bonus other && other.bonusName == bonusName && other.addValue == addValue;
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(bonusName, addValue);
    }
}
