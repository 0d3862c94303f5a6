/// <summary>
/// One tutorial step read from the Guide XML and saved as JSON in PlayerPrefs.
/// </summary>
[System.Serializable]
public class Guide
{
    public int ID;
    public string description;
    /// <summary>Index into GuideSystem.buttonLocations of the button the step points at.</summary>
    public int location;
    public int Type;
}
