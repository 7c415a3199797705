/// <summary>What a batch of joy stars gave: the stars, the meter's progress after them, and a level-up.</summary>
public class JoyReward
{
    public int nrStars;
    public float joyProgress;
    public bool isLevelUp;
    public int toLevel;
}
