/*
 * Holds data only. EnvironmentManager keeps an array of ThemeEnvironment records, each holding the
 * skybox, directional light, ambient gradient and fog settings for one theme. Constants is a
 * static class of lookup tables and tuning values shared as static fields. No method here applies
 * any of these values, and arrays describing the same set of things share their index order.
 */
using UnityEngine;

public class EnvironmentManager : MonoBehaviour {

    /// <summary>
    /// The field is public so that Unity serializes it and the array can be filled in the
    /// inspector, one ThemeEnvironment per element.
    /// </summary>
    public ThemeEnvironment[] _themeEnv;

}

/// <summary>
/// Serializable lets Unity show and save these records inside _themeEnv.
/// </summary>
[System.Serializable]
public class ThemeEnvironment {

    public Material _skyboxMaterial;
    public Color _directionalLightColor;
    public Vector3 _directionalLightRotation;
    public float _directionalLightIntensity = 1.0f;
    public Color _ambientSkyColor;
    public Color _ambientEquatorColor;
    public Color _ambientGroundColor;
    public float _ambientIntensity = 1;
    public Color _fogColor;

    /// <summary>
    /// Fog start and end distances, limited to whole units because they are ints.
    /// </summary>
    public int _startDistance;
    public int _endDistance;
}

public static class Constants {

    /// <summary>
    /// Factor that turns a 0–255 channel into Unity's 0–1 colour range, for example 211 *
    /// _convertRGB ≈ 0.827. It must stay declared above _rarityColor, because static initializers
    /// run in textual order and _rarityColor would otherwise read 0.
    /// </summary>
    public static float _convertRGB = 1 / 255.0f;

    /// <summary>
    /// 중력 밀림 방지하기 위한 보여지는 캐릭터 모델의 크기*
    /// </summary>
    public static float _defaultBoundScale = 1.528f;

    public static string _rewardedAdId = "YOUR_REWARDED_AD_UNIT_ID";
    public static string _interstitialAdId = "YOUR_INTERSTITIAL_AD_UNIT_ID";

    public static readonly string[] _productId = { "chestx12", "chestx6", "chestx1", "ticketx10", "ticketx100", "chestx12_s" };

    public static string[] _rarityStringKey = { "BLACKSMITH_STATS_RARITY_NORMAL", "BLACKSMITH_STATS_RARITY_UMCOMMON", "BLACKSMITH_STATS_RARITY_MAGIC", "BLACKSMITH_STATS_RARITY_UNIQUE", "BLACKSMITH_STATS_RARITY_LEGENDARY" };
    /// <summary>
    /// One colour for each entry of _rarityStringKey, in the same order; the last uses the
    /// three-argument Color constructor, which sets alpha to 1 like the others.
    /// </summary>
    public static readonly Color[] _rarityColor = { Color.white, new Color(30 * _convertRGB, 1, 0, 1), new Color(0, 112 * _convertRGB, 211 * _convertRGB, 1), new Color(1, 222 * _convertRGB, 0, 1), new Color(1, 128 * _convertRGB, 0) };

    public static int _levelLimit = 60;
    public static readonly float[] _timeTrialBonusTime = { 1, 2.5f, 4.5f };

    //Enhance Dialog Texts
    public static string[] _statStringKey = { "BLACKSMITH_STATS_HEALTH", "BLACKSMITH_STATS_ATTACK", "LVUP_FATALITY",
        "BLACKSMITH_STATS_LIFEDRAIN", "BLACKSMITH_STATS_HP_REGEN", "BLACKSMITH_STATS_GOLD_CHANCE",
        "BLACKSMITH_STATS_ADD_EXP", 
        "BLACKSMITH_STATS_ADD_HEALTH", "BLACKSMITH_STATS_ADD_ATTACK" };

    public static float[] _defaultStat = { 0, 0, 1.2f, 0, 0, 5, 0, 0, 0, 0, 0 };
    public static float[] _statIncreaseValue = { 5, 3, 0.5f, 0.5f, 10, 3, 0.5f, 0.5f };

    /// <summary>
    /// The type is long because later values exceed the int maximum of 2147483647 (for example
    /// 4737590573). The table starts at 0 and has 61 entries, indices 0 through _levelLimit.
    /// </summary>
    public static long[] _requiredExp = { 0L, 100L, 270L, 502L, 820L, 1257L, 1861L, 2699L, 3868L, 5507L, 8034L, 11540L, 16407L, 23166L, 32557L, 45612L, 63769L, 89034L, 124208L, 173201L, 248266L, 351776L, 494581L, 691697L, 963915L, 1340037L, 1859982L, 2579104L, 3574200L, 4951867L, 7049919L, 9925534L, 13868856L, 19279025L, 26705393L, 36904431L, 50918332L, 70183640L, 96681449L, 133145177L, 188340827L, 263536204L, 366029279L, 505799612L, 696500436L, 956820253L, 1312352489L, 1798164034L, 2462325647L, 3370766808L, 4737590573L, 6588438549L, 19119820859L, 36088858255L, 59181918871L, 90766261775L, 134180107472L, 194152411279L, 277412959890L, 393582926816L, 588087451815L };

    /// <summary>
    /// The counts 19 and 11 equal the lengths of the renderer index tables below: 19 weapon
    /// entries, and 11 each for helm, upper armor and lower armor.
    /// </summary>
    public static int[] _equipmentCount = { 19, 11, 11, 11 }; //이레귤러
    /// <summary>
    /// Holds each value from 0 to 18 exactly once, in shuffled order, while the helm and armor
    /// tables repeat values (1 appears three times in _helmRendererIndex).
    /// </summary>
    public static int[] _weaponRendererIndex = { 0, 10, 1, 11, 2, 12, 3, 13, 4, 14, 5, 6, 7, 8, 9, 15, 16, 17, 18 }; //이레귤러
    public static int[] _helmRendererIndex = { 0, 2, 1, 1, 1, 2, 3, 3, 4, 5, 6 };
    public static int[] _upperArmorRendererIndex = { 0, 4, 1, 1, 3, 3, 4, 3, 4, 5, 6 };
    public static int[] _lowerArmorRendererIndex = { 0, 4, 1, 1, 3, 3, 4, 3, 4, 5, 6 };

    //Monster Status
    public static long[] _monsterExp = { 20L, 19L, 20L, 20L, 21L, 22L, 23L, 24L, 25L, 26L, 34L, 40L, 48L, 57L, 68L, 82L, 98L, 117L, 140L, 168L, 234L, 304L, 394L, 511L, 664L, 863L, 1121L, 1455L, 1890L, 2457L, 3682L, 4786L, 6219L, 8081L, 10504L, 13646L, 17724L, 23022L, 29913L, 38871L, 62145L, 80767L, 104933L, 136410L, 177330L, 230417L, 299514L, 389310L, 506096L, 657760L, 1052217L, 1367247L, 1776739L, 2309338L, 3001076L, 3899958L, 5068713L, 6586619L, 8562519L, 11128029L, 17800530L, 23135155L, 30073566L, 39087880L, 50803320L, 66035750L, 85822071L, 111533390L, 144959125L, 188413531L, 301374378L, 391774745L, 509194568L, 661931595L, 860445770L, 1118530454L, 1453785335L, 1889876914L, 2456771059L, 3193135177L, 5108213935L, 6640605924L, 8632756768L, 11220365352L, 14585201097L, 18957531851L, 24639982288L, 32026715122L, 41631384278L, 54113359380L, 86562972761L, 112527635515L, 146263782390L, 190141651483L, 247170630702L, 321300412104L, 417672500443L, 542871111254L, 705668964262L, 917294300946L };

    /// <summary>
    /// The three-entry arrays here and below (start HP, start attack, diameter, height, type keys
    /// and name keys) line up by index, one slot per monster kind.
    /// </summary>
    public static int[] _monsterStartHp = { 65, 50, 35 };
    public static float _monsterHpGrowthRate = 1.09f;
    public static int[] _monsterStartAp = { 21, 17, 12 };
    public static float _monsterApGrowthRate = 1.07f;
    public static float[] _monsterDiameter = { 2, 1.6f, 1.2f };
    public static int[] _goldAmount = { 10, 41 };

    //Equipment Status
    public static string[] _equipmentTypeString = { "WEAPON", "HELMET", "ARMOR", "BOOTS" };
    
    public static readonly float[] _monsterHeight = { 1.5f, 1, 2 };
    public static readonly float _bossHeight = 5;

    //튜토리얼 대사
    public static readonly string[] _tutorialScript = { "Tutorial_Jump_Press", "Tutorial_Jump_Release", "Tutorial_Success_01", "Tutorial_Jump_Try",
    "Tutorial_Timing_Try", "Tutorial_Success_02", "Tutorial_Attack_Try", "Tutorial_Fatal_Try",
    "Tutorial_Fatal_Success", "Tutorial_End" };

    public static readonly string[] _monsterTypeKey = { "MONSTER_GOBLIN", "MONSTER_FROG", "MONSTER_SKELETON" };

    public static readonly string[] _monsterNameKey = { "MONSTER_GOBLIN_THEME", "MONSTER_FROG_THEME", "MONSTER_SKELETON_THEME" };

    public static readonly string[] _shrineNameKey = { "GAME_SHRINE_POWER", "GAME_SHRINE_HEALTH", "GAME_SHRINE_FATAL", "GAME_SHRINE_GOLD", "GAME_SHRINE_EXP" };
}
