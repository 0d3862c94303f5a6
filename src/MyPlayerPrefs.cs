/*
 * Static true/false flags stored in Unity PlayerPrefs that mark which tutorials, explanations and
 * board features the player has seen or used. Each property writes 1 or 0 under a fixed string key
 * and reads any nonzero stored value as true, so a key never written reads false. Setters do not
 * call PlayerPrefs.Save, so values reach disk only when PlayerPrefs itself saves, such as on a
 * normal application quit.
 */
using MiveVex;
using MoreMountains.Tools;
using UnityEngine;
using Rewired;
using UnityEngine.SceneManagement;

public static class MyPlayerPrefs
{
    
    public static bool HaveSeenTutorialBox
    {
        get
        {
            if (PlayerPrefs.GetInt("HaveSeenTutorialBox", 0) != 0)
            {
                return true;
            }

            return false;
        }
        set { PlayerPrefs.SetInt("HaveSeenTutorialBox", value ? 1 : 0); }
    }
    
    public static bool HaveSeenTutorialBoxOpen
    {
        get
        {
            if (PlayerPrefs.GetInt("HaveSeenTutorialBoxOpen", 0) != 0)
            {
                return true;
            }

            return false;
        }
        set { PlayerPrefs.SetInt("HaveSeenTutorialBoxOpen", value ? 1 : 0); }
    }

    /// <summary>
    /// The getter and setter each repeat the key literal, so both must change together or the flag
    /// never reads back what was written.
    /// </summary>
    public static bool HaveSeenFirstStartTutorial
    {
        get
        {
            if (PlayerPrefs.GetInt("HaveSeenFirstStartTutorial", 0) != 0)
            {
                return true;
            }

            return false;
        }
        set { PlayerPrefs.SetInt("HaveSeenFirstStartTutorial", value ? 1 : 0); }
    }

    public static bool HaveSeenLevelUpTutorialInGameUI
    {
        get
        {
            if (PlayerPrefs.GetInt("HaveSeenLevelUpTutorialInGameUI", 0) != 0)
            {
                return true;
            }

            return false;
        }
        set { PlayerPrefs.SetInt("HaveSeenLevelUpTutorialInGameUI", value ? 1 : 0); }
    }

    public static bool HaveSeenCharacter
    {
        get
        {
            if (PlayerPrefs.GetInt("HaveSeenCharacter", 0) != 0)
            {
                return true;
            }

            return false;
        }
        set { PlayerPrefs.SetInt("HaveSeenCharacter", value ? 1 : 0); }
    }

    
    /// <summary>
    /// This name lacks the Have prefix, but its key still matches the property name.
    /// </summary>
    public static bool CharacterLevelUpExplain
    {
        get
        {
            if (PlayerPrefs.GetInt("CharacterLevelUpExplain", 0) != 0)
            {
                return true;
            }

            return false;
        }
        set { PlayerPrefs.SetInt("CharacterLevelUpExplain", value ? 1 : 0); }
    }   
    
    /// <summary>
    /// Stored under HasLevelUpTutorial rather than the property name; keep that string as it is or
    /// saved progress reads back false.
    /// </summary>
    public static bool HaveSeenLevelUpTutorial
    {
        get
        {
            if (PlayerPrefs.GetInt("HasLevelUpTutorial", 0) != 0)
            {
                return true;
            }

            return false;
        }
        set { PlayerPrefs.SetInt("HasLevelUpTutorial", value ? 1 : 0); }
    }

    /// <summary>
    /// The key HasNewBoard differs from the property name; changing it resets the flag for existing
    /// players.
    /// </summary>
    public static bool HaveSeenNewBoard
    {
        get
        {
            if (PlayerPrefs.GetInt("HasNewBoard", 0) != 0)
            {
                return true;
            }

            return false;
        }
        set { PlayerPrefs.SetInt("HasNewBoard", value ? 1 : 0); }
    }
    
    /// <summary>
    /// This and the following board flags use the keys SlideBoardShop, UsedNewBoard, LevelupBoard
    /// and BoardLevelUpExplain, not their property names; note the lowercase u in LevelupBoard.
    /// </summary>
    public static bool HaveSlideBoardShop
    {
        get
        {
            if (PlayerPrefs.GetInt("SlideBoardShop", 0) != 0)
            {
                return true;
            }

            return false;
        }
        set { PlayerPrefs.SetInt("SlideBoardShop", value ? 1 : 0); }
    }
    
    public static bool HaveUsedNewBoard
    {
        get
        {
            if (PlayerPrefs.GetInt("UsedNewBoard", 0) != 0)
            {
                return true;
            }

            return false;
        }
        set { PlayerPrefs.SetInt("UsedNewBoard", value ? 1 : 0); }
    }

    public static bool HaveLevelUpBoard
    {
        get
        {
            if (PlayerPrefs.GetInt("LevelupBoard", 0) != 0)
            {
                return true;
            }

            return false;
        }
        set { PlayerPrefs.SetInt("LevelupBoard", value ? 1 : 0); }
    }

    
    public static bool HaveBoardLevelUpExplain
    {
        get
        {
            if (PlayerPrefs.GetInt("BoardLevelUpExplain", 0) != 0)
            {
                return true;
            }

            return false;
        }
        set { PlayerPrefs.SetInt("BoardLevelUpExplain", value ? 1 : 0); }
    }
}
