using System;
using UnityEngine;

/// <summary>Turns the joy stars the characters give into the profile's joy level, rewards and level-up gifts.</summary>
public class JoyManager
{
    private static JoyManager instance;

    public static JoyManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new JoyManager();
            }
            return instance;
        }
    }

    public int CurrentLevel
    {
        get { throw new NotImplementedException("JoyManager: issue 8"); }
    }

    public float CurrentLevelProgress()
    {
        throw new NotImplementedException("JoyManager: issue 8");
    }

    public void FetchLevelUpReward(out PartData partData, out int amount)
    {
        throw new NotImplementedException("JoyManager: issue 8");
    }
}
