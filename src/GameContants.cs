/*
 * Central string constants: Unity tag names checked against colliders, striker kancha type names
 * with matching health keys, prop tags, soil names and other string keys. Tag values must match
 * the scene tags exactly, because the code compares them with ==.
 */
using UnityEngine;

public class GameContants : MonoBehaviour {


    #region constants
    public const string KanchaSelection = "KanchaSelection";

    public const string jsonString = "jsonString";


    /// <summary>
    /// bombkanchaTag, goldenkanchaTag, playerTag and kanchayTag spell the
    /// DetectBallTriggering.KanchaType members exactly, and Enum.Parse depends on that when a
    /// marble enters a hole.
    /// </summary>
    public const string bombkanchaTag = "bomb";

    public const string goldenkanchaTag = "goldenkancha";

    public const string playerTag = "Player";

    public const string kanchayTag = "kancha";

    public const string bomberRang_kancha = "bomberrang";

    public const string jumping_kancha = "jumping";

    public const string metal_kancha = "metal";

    public const string bouncy_kancha = "bouncy";

    public const string magic_kancha = "magic";

    public const string speedy_kancha = "speedy";
   
    public const string defualtKancha = "defaultkancha";

    public const string bomberRang_kancha_heakth = "bomberrang_health";

    public const string jumping_kancha_heakth = "jumping_health";

    public const string metal_kancha_heakth = "metal_health";

    public const string bouncy_kancha_heakth = "bouncy_health";

    public const string magic_kancha_heakth = "magic_health";

    public const string speedy_kancha_heakth = "speedy_health";

    public const string defualtKancha_health = "default_health";


    public const string matchbox = "box";

    public const string cap = "cap";

    public const string panmasala = "wrapper";

    /// <summary>
    /// matchstick is "matchStick2" and burnedMatchstick is "matchStick1"; BombResetter uses both to
    /// recognise props.
    /// </summary>
    public const string matchstick = "matchStick2";

    public const string burnedMatchstick = "matchStick1";

    public const string stone1 = "stone1";

    public const string stone2 = "stone2";

    public const string stone3 = "stone3";

    public const string rock1 = "rock1";

    public const string rock2 = "rock2";

    public const string rock3 = "rock3";

    public const string DrySoil="DrySoil";

    public const string WetSoil="WetSoil";

    public const string SandySoil="SandySoil";

    public const string GrassySoil="GrassySoil";

    public const string RockySoil = "RockySoil";

    /// <summary>
    /// Static rather than const, so it can change at run time; it starts with the same value as
    /// DrySoil.
    /// </summary>
    public static string selectedGround="DrySoil";

    /// <summary>
    /// Also a mutable static, unlike the constants around it.
    /// </summary>
    public static string selectedStrikerKancha = "selectedStriker";

    public const string ShowTutorialSlides ="showTutorialSlides";

    public const string cummulativeScore ="totalscore";

    public const string CoinsPref ="CoinsPref";

    public const string handAnimation="handAnimation";

    public const string Tutorial="tutorial";

    #region inAppContants
    public const string Remove_ads = "remove_ads";

    #endregion

    public const string level_score="LevelScore";

    public const string level_stars_unlocked="level";

    /// <summary>
    /// Has the same text as bombkanchaTag; BombResetter compares tags against this one.
    /// </summary>
    public  const string bomb="bomb";

    #endregion
}
