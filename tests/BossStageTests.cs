// The boss stage's jobs, played through the example's scene as the game joins it. Seed 2533 gives
// the floor that these holds were read from: 1.7 s lands on the 3x tile, 1.0 s in the centre hole,
// 0.5 s on a plain tile, 0.1 s off the grid; then 1.5 s lands on the 3x tile of the next turn.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Every test here reads and changes the same static shared instances and PlayerPrefs, which is why
/// the assembly attribute above turns off parallel runs.
/// </summary>
public class BossStageTests
{
    /// <summary>
    /// Reseeding right before the build gives every call the same floor that the hold lengths were
    /// read from. Calling Begin again in the middle of a test starts a fresh stage on that same
    /// floor. The controller is taken from its shared instance after the loop has run 10.
    /// </summary>
    static BossStageController Begin(GameManager.GameMode mode)
    {
        UnityEngine.Random.InitState(2533);
        Program.BuildScene(mode);
        HostLoop.Run(10);
        return BossStageController._sharedInstance;
    }

    /// <summary>
    /// After Release, one more Step runs at least one frame before the caller asserts. The hold
    /// length alone decides where the jump lands on the seeded floor.
    /// </summary>
    static void Hold(float seconds)
    {
        HostLoop.Press();
        HostLoop.Run(seconds);
        HostLoop.Release();
        HostLoop.Step();
    }

    /// <summary>
    /// Index i maps to row i / 8 and column i % 8 under the centre anchor, so i = 27 is Row3/Floor3
    /// and i = 36 is Row4/Floor4. A name the scene lacks puts null in the list, because Find
    /// returns null on a missing part.
    /// </summary>
    static List<Transform> Floors(BossStageController stage)
    {
        return Enumerable.Range(0, 64).Select(i => stage._centerAnchor.Find("Row" + i / 8 + "/Floor" + i % 8)).ToList();
    }

    /// <summary>
    /// This is exact equality, since the stub's Color uses default struct equality. A tile counts
    /// as safe only if its _Color is exactly (0, 1, 0, 1).
    /// </summary>
    static bool IsGreen(Transform floor)
    {
        return floor.GetComponent<Renderer>().material.GetColor("_Color").Equals(Color.green);
    }

    /// <summary>
    /// The y values are dropped, so depth does not count. For example, (3, 0, 4) and (0, -5, 0) are
    /// 5 apart.
    /// </summary>
    static float FlatDistance(Transform a, Transform b)
    {
        return Vector3.Distance(new Vector3(a.position.x, 0, a.position.z), new Vector3(b.position.x, 0, b.position.z));
    }

    [Fact]
    public void ArenaHas64TilesInRowsAndASecondInitBringsBackHiddenAndColouredOnes()
    {
        BossStageController stage = Begin(GameManager.GameMode.Main);
        // Begin's build has already prepared the arena once, so the checks after this second call
        // show that the hidden and green tiles of the first pass are visible and white again.
        stage.InitBossStage(BackgroundManager.BackgroundTheme.Forest);

        List<Transform> floors = Floors(stage);
        for (int i = 0; i < 64; i++)
        {
            // Column i % 8 sets local x and row i / 8 sets world z, both stepping by 2.5 from
            // -8.75. So i = 9 sits at x = z = -6.25, and i = 63 sits at x = z = 8.75.
            Assert.Equal(new Vector3(-8.75f + 2.5f * (i % 8), -5, 0), floors[i].localPosition);
            Assert.Equal(-8.75f + 2.5f * (i / 8), floors[i].position.z);
            Assert.True(floors[i].GetComponent<Renderer>().enabled);
            Assert.Equal(Color.white, floors[i].GetComponent<Renderer>().material.GetColor("_Color"));
        }
        Assert.Equal(new Vector3(-17.2f, 11.7f, 25.7f), stage._bossCtrl.transform.localPosition);
        Assert.All(new[] { stage._attack2xUpTileEffect, stage._attack3xUpTileEffect, stage._healTileEffect }, effect => Assert.False(effect.gameObject.activeSelf));
    }

    [Fact]
    public void EntranceDropsTheCentrePicksTenSafeTilesAndOpensInput()
    {
        UnityEngine.Random.InitState(2533);
        Program.BuildScene(GameManager.GameMode.Main);
        // One Step is enough for the entrance animation to be playing. The Run after it lets the
        // entrance finish.
        HostLoop.Step();
        BossStageController stage = BossStageController._sharedInstance;
        Assert.True(stage._centerAnchor.GetComponent<Animation>().IsPlaying("BossStageEntranceAngle"));
        HostLoop.Run(10);

        List<Transform> floors = Floors(stage);
        // These are rows 3 and 4, columns 3 and 4: the 2x2 hole in the middle of the 8x8 grid.
        Assert.Equal(new[] { 27, 28, 35, 36 }, Enumerable.Range(0, 64).Where(i => !floors[i].GetComponent<Renderer>().enabled));
        List<Transform> safe = floors.Where(IsGreen).ToList();
        Assert.Equal(10, safe.Count);
        Transform player = PlayerController._sharedInstance.transform;
        // Both distances ignore height, and each must be strictly more than 5.
        Assert.All(safe, floor => Assert.True(FlatDistance(floor, stage._bossCtrl.transform) > 5 && FlatDistance(floor, player) > 5));
        Transform[] bonusTiles = { stage._attack2xUpTileEffect.transform.parent, stage._attack3xUpTileEffect.transform.parent, stage._healTileEffect.transform.parent };
        // Distinct removes a repeated parent before the count, so 3 means the three bonus effects
        // sit on three different tiles, all of them safe.
        Assert.Equal(3, bonusTiles.Distinct().Count(safe.Contains));
        Assert.Equal("6", PlayUIController._sharedInstance._bossLeftTurnText.text);
        Assert.True(PlayUIController._sharedInstance._bossLeftTurnText.gameObject.activeSelf);
        Assert.True(GameManager._sharedIntance._isBossStage);
        Assert.False(PlayerController._sharedInstance._isWaitInput);
    }

    [Fact]
    public void LandingOnThe3xTileIsSafeAndShowsTheAttackUpWhileAPlainTileIsNot()
    {
        BossStageController stage = Begin(GameManager.GameMode.Main);
        List<Transform> safe = Floors(stage).Where(IsGreen).ToList();
        Transform tile3x = stage._attack3xUpTileEffect.transform.parent;
        Hold(1.7f);

        Assert.True(stage._isSafeLanding);
        Assert.True(stage._isAttack3X);
        Assert.Equal(tile3x.gameObject, PlayerController._sharedInstance._landingTile);
        // After the landing, the landed 3x tile is the only tile from the earlier safe set that is
        // still green.
        Assert.Equal(new[] { tile3x }, safe.Where(IsGreen));
        Assert.True(PlayUIController._sharedInstance._attackUpText.gameObject.activeSelf);
        Assert.Equal("20 > 60", PlayUIController._sharedInstance._attackUpText.text);
        // The counter is 1 after a 3x landing, but it reads 0 after the second Begin and a plain
        // landing, so the value does not carry over from the first half.
        Assert.Equal(1, PlayerPrefs.GetInt("GetMultiplePower"));

        stage = Begin(GameManager.GameMode.Main);
        Hold(0.5f);
        Assert.NotNull(PlayerController._sharedInstance._landingTile);
        Assert.False(stage._isSafeLanding);
        Assert.False(PlayUIController._sharedInstance._attackUpText.gameObject.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("GetMultiplePower"));
    }

    [Fact]
    public void AfterASafeLandingTheBossDestroysTheTileTakesTheHitAndTheNextTurnBegins()
    {
        BossStageController stage = Begin(GameManager.GameMode.Main);
        List<Transform> lastSafe = Floors(stage).Where(IsGreen).ToList();
        Hold(1.7f);
        Transform landing = PlayerController._sharedInstance._landingTile.transform;
        HostLoop.Run(10);

        Assert.False(landing.GetComponent<Renderer>().enabled);
        // 100 - 20 * 1 * 3 = 40: the boss starts at 100, and landing on the 3x tile triples the
        // hit of 20.
        Assert.Equal(100 - 20 * 1 * 3, stage._bossCtrl._hp);
        Assert.Equal(1, stage._bossStageTurn);
        Assert.Equal("5", PlayUIController._sharedInstance._bossLeftTurnText.text);
        List<Transform> newSafe = Floors(stage).Where(IsGreen).ToList();
        Assert.Equal(10, newSafe.Count);
        // Earlier safe tiles that were neither landed on nor picked again are back at local y -5,
        // checked to three decimal places.
        Assert.All(lastSafe.Where(floor => floor != landing && !newSafe.Contains(floor)), floor => Assert.Equal(-5, floor.localPosition.y, 3));
        Assert.False(PlayerController._sharedInstance._isWaitInput);
    }

    [Fact]
    public void AFinishingHitClearsTheStageWithTheModesChest()
    {
        Begin(GameManager.GameMode.Main);
        // The position is read before any jump, because the player's final position is compared
        // with it.
        Vector3 portal = Program._portalTile._monsterObj.transform.position;
        Hold(1.7f);
        HostLoop.Run(10);
        // With 40 hp left after the first 60-point hit, this second 3x landing is the finishing
        // hit.
        Hold(1.5f);
        HostLoop.Run(20);
        PlayerController player = PlayerController._sharedInstance;
        Assert.Equal(new[] { TargetTileController.ChestType.Large }, player._earnedChestList);
        Assert.Equal("Large", PlayUIController._sharedInstance._chestText.text);
        Assert.Equal(portal, player.transform.position);
        Assert.False(Program._portalTile._monsterObj.transform.Find("ThemeChangePortal").gameObject.activeSelf);
        Assert.NotNull(GameManager._sharedIntance._targetTile);
        Assert.Equal(GameManager._sharedIntance._targetTile.transform, player._nextTarget);
        Assert.True(PlayUIController._sharedInstance._minimap.activeSelf);
        Assert.False(GameManager._sharedIntance._isBossStage);

        // The same holds in InstantDungeon earn a Great chest instead and store the clear under
        // RiverOfFlame_Clear. The run then ends instead of going back to the map.
        Begin(GameManager.GameMode.InstantDungeon);
        Hold(1.7f);
        HostLoop.Run(10);
        Hold(1.5f);
        HostLoop.Run(20);
        Assert.Equal(new[] { TargetTileController.ChestType.Great }, PlayerController._sharedInstance._earnedChestList);
        Assert.Equal(1, PlayerPrefs.GetInt("RiverOfFlame_Clear"));
        AssertRunEnded();
    }

    /// <summary>
    /// This is what the tests count as the end of the run: the boss stage is off, the player waits
    /// for input, and the screen cover is fully black (Color.black has alpha 1).
    /// </summary>
    static void AssertRunEnded()
    {
        Assert.False(GameManager._sharedIntance._isBossStage);
        Assert.True(PlayerController._sharedInstance._isWaitInput);
        Assert.Equal(Color.black, GameUIController._sharedInstance._screenCover.color);
    }

    /// <summary>
    /// Six 0.1 s holds each land off the grid and use up all six turns. The boss must end up more
    /// than 20 units from the centre anchor.
    /// </summary>
    static void MissSixTurns()
    {
        for (int turn = 0; turn < 6; turn++)
        {
            Hold(0.1f);
            Assert.False(BossStageController._sharedInstance._isSafeLanding);
            HostLoop.Run(10);
        }
        Assert.True(Vector3.Distance(BossStageController._sharedInstance._bossCtrl.transform.position, BossStageController._sharedInstance._centerAnchor.position) > 20);
    }

    [Fact]
    public void SixMissedTurnsMakeTheBossRunAway()
    {
        Begin(GameManager.GameMode.Main);
        MissSixTurns();
        Assert.Empty(PlayerController._sharedInstance._earnedChestList);
        // In Main mode the player ends at the portal position with the minimap shown, and earns no
        // chest.
        Assert.Equal(Program._portalTile._monsterObj.transform.position, PlayerController._sharedInstance.transform.position);
        Assert.False(GameManager._sharedIntance._isBossStage);
        Assert.True(PlayUIController._sharedInstance._minimap.activeSelf);

        Begin(GameManager.GameMode.InstantDungeon);
        MissSixTurns();
        Assert.Empty(PlayerController._sharedInstance._earnedChestList);
        AssertRunEnded();
    }

    [Fact]
    public void OnlyTheFirstLandingOfATurnCountsAndOnlyTheLandingTilesDestructionHitsTheBoss()
    {
        BossStageController stage = Begin(GameManager.GameMode.Main);
        Transform tile2x = stage._attack2xUpTileEffect.transform.parent;
        Hold(1.7f);

        // A second landing check in the same turn, this time on the 2x tile, leaves the 2x flag
        // off and the counter at 1. Only the turn's first landing counts.
        stage.CheckSafeLanding(tile2x.gameObject);
        Assert.False(stage._isAttack2X);
        Assert.Equal(1, PlayerPrefs.GetInt("GetMultiplePower"));

        // Destroying a tile that was not the landing tile leaves the boss at its full 100 hp.
        stage.DestroyFloor(tile2x.gameObject);
        Assert.Equal(100, stage._bossCtrl._hp);
    }

    [Fact]
    public void AJumpOffTheGridOrIntoTheCentreHoleIsNoSafeLanding()
    {
        BossStageController stage = Begin(GameManager.GameMode.Main);
        Hold(0.1f);
        Assert.Null(PlayerController._sharedInstance._landingTile);
        Assert.False(stage._isSafeLanding);

        stage = Begin(GameManager.GameMode.Main);
        // The centre hole gives no landing tile, yet after the Run the turn has still moved on to
        // 1 with no damage done.
        Hold(1.0f);
        Assert.Null(PlayerController._sharedInstance._landingTile);
        Assert.False(stage._isSafeLanding);
        HostLoop.Run(10);
        Assert.Equal(100, stage._bossCtrl._hp);
        Assert.Equal(1, stage._bossStageTurn);
    }
}
