using UnityEngine;




public class Island
{
    /// <summary>
    /// Returns the island of the current mod, if any.
    /// </summary>
    public static Island current
    {
        // Null when there is no player state or no mod loaded, so callers must check.
        get
        {
            if (PlayerState.playerState == null)
            {
                return null;
            }

            if (PlayerState.playerState.currentMod == null)
            {
                return null;
            }

            return PlayerState.playerState.currentMod.island;
        }
    }

    public float nightLengthShorten; // how much to shorten night by

    public string jenkinsSeed = "island1"; // seed for random operations
    
    public virtual void init()
    {
        resetJenkinsSeed();
    }

    /// <summary>
    /// The seed is a random number from 0 to 99999 as text, so each init gives a new string feeding
    /// jenkinsRange.
    /// </summary>
    public void resetJenkinsSeed()
    {
        Debug.Log("重置詹金斯种子");
        jenkinsSeed = UnityEngine.Random.Range(0, 100000).ToString();
    }
}
