using UnityEngine;
using TMPro;

/// <summary>
/// PauseUIData, display the achievements and collect stars. 
/// </summary>
public class PauseUIData : MiveVex.DataManagerAccessClassParent
{
    // achievements
    public TextMeshProUGUI totalCompleteAchievement;

    // total collect stars
    public TextMeshProUGUI totalCollectStars;

    private void OnEnable()
    {
        // Totals are read on each enable, so reopening the popup shows current values.
        totalCompleteAchievement.text = this.dataManager.TotalCompleteAchievement().ToString();
        totalCollectStars.text = this.dataManager.TotalCollectStars().ToString();
    }
}
