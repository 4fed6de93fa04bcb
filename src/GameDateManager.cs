/// <summary>
/// Ad flags kept for the whole launch.
/// </summary>
public class GameDateManager
{
    public static GameDateManager instance = new GameDateManager();
    /// <summary>
    /// Set when a level is picked; the level's GameController shows the ad and clears it.
    /// </summary>
    public bool isShowNextAd;
    /// <summary>
    /// The first menu of a launch shows the home ad; R_UIManager clears it after the ad.
    /// </summary>
    public bool isShowHomeAd = true;
}
