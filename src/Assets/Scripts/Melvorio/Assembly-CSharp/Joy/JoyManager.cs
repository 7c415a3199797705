using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Turns the joy stars the characters give into the profile's joy level: it takes the stars (GameEventManager.onReceiveJoy),
/// keeps the level and the stars of the level in the profile, rewards them for the joy meter (ThrowWasRewardedJoyEvent)
/// and picks the gift of a level-up. It starts the joy meter when the game scene starts.
/// </summary>
public class JoyManager : MonoBehaviour
{
    private const int starsPerLevel = 10;

    private static JoyManager instance;
    private int level = 1;
    private int stars;

    public static JoyManager Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        instance = this;
        UserProfile profile = UserProfileManager.ActiveProfile;
        if (profile != null)
        {
            level = Mathf.Max(profile.profileLevel, 1);
            stars = profile.profileJoy;
        }
        GameEventManager.onReceiveJoy += OnReceiveJoy;
    }

    void Start()
    {
        JoyMeter.instance.Init();
    }

    void OnDestroy()
    {
        GameEventManager.onReceiveJoy -= OnReceiveJoy;
    }

    public int CurrentLevel
    {
        get { return level; }
    }

    /// <summary>How many stars the current level takes: more for each level.</summary>
    public int StarsForLevel(int forLevel)
    {
        return starsPerLevel * forLevel;
    }

    public float CurrentLevelProgress()
    {
        return (float)stars / StarsForLevel(level);
    }

    private void OnReceiveJoy(JoyEffect.Type joyType, int nrStars)
    {
        JoyReward reward = new JoyReward();
        reward.nrStars = nrStars;
        stars += nrStars;
        if (stars >= StarsForLevel(level))
        {
            stars -= StarsForLevel(level);
            level++;
            reward.isLevelUp = true;
            reward.joyProgress = 1f;
        }
        else
        {
            reward.joyProgress = CurrentLevelProgress();
        }
        reward.toLevel = level;

        UserProfile profile = UserProfileManager.ActiveProfile;
        if (profile != null)
        {
            profile.profileLevel = level;
            profile.profileJoy = stars;
            UserProfileManager.SaveUserProfile(profile, false);
        }
        GameEventManager.ThrowWasRewardedJoyEvent(reward);
    }

    /// <summary>The gift of a level-up: a part the profile has not unlocked yet, from a random category that has one.</summary>
    public void FetchLevelUpReward(out PartData partData, out int amount)
    {
        partData = null;
        amount = 0;
        List<Queue<PartData>> locked = PartDatabase.Instance.GetAllLockedPartsForUser();
        if (locked.Count > 0)
        {
            partData = locked[Random.Range(0, locked.Count)].Peek();
            amount = partData.amountIsUnlimited ? 0 : 1;
        }
    }
}
