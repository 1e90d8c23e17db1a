/*
 * The host's part, which Unity does for the game: builds the scene that the boss stage's scene
 * file would hold, runs its frames and feeds the mouse. Usage: [Main|InstantDungeon] [seed], then
 * commands on stdin, one a line: "hold S", "coin N", "gem I N". After the start and after each
 * command it runs 10 s of frames and prints the screen.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Kept from BuildScene so that Main's coin and gem commands reach these actions.
    /// </summary>
    public static GetGoldActionController _gold;
    public static GetGemActionController _gem;
    /// <summary>
    /// PrintScreen reads _EmissionPower from this renderer's shared material; GetFloat gives 0
    /// until something sets it.
    /// </summary>
    public static Renderer _obelisk;
    /// <summary>
    /// Serves as both the player's start and GameManager's boss portal tile, so the two share one
    /// position.
    /// </summary>
    public static TargetTileController _portalTile;

    // Empties the engine and builds the scene; its frames start with HostLoop.
    public static void BuildScene(GameManager.GameMode mode)
    {
        // Drops the behaviours, coroutines and timed destroys of any earlier scene, and zeroes the
        // frame count and saved counts, so only what is built below takes part in later frames.
        HostLoop.Reset();
        bool isMain = mode == GameManager.GameMode.Main;

        GameObject mainCamera = new GameObject("Main Camera");
        mainCamera.AddComponent<Camera>();
        mainCamera.AddComponent<CameraController>();

        GameUIController gameUI = new GameObject("GameUI").AddComponent<GameUIController>();
        gameUI._uiCamera = new GameObject("UI Camera").AddComponent<Camera>();
        gameUI._uiCamera.transform.position = new Vector3(0, 0, -10);
        gameUI._screenCover = Child<Image>(gameUI.transform, "ScreenCover");
        // Clear shows the scene; ScreenFadeInOut(false) later turns it black.
        gameUI._screenCover.color = Color.clear;

        PlayUIController playUI = new GameObject("PlayUI").AddComponent<PlayUIController>();
        playUI._bossLeftTurnText = Child<Text>(playUI.transform, "BossLeftTurn");
        playUI._attackUpText = Child<Text>(playUI.transform, "AttackUp");
        playUI._chestText = Child<Text>(playUI.transform, "Chest");
        playUI._goldText = Child<Text>(playUI.transform, "Gold");
        // Makes one text for each slot of GameManager's three-slot _timeTrialGemCount, so the gem
        // command's index runs 0 to 2.
        playUI._timeTrialGemText = Enumerable.Range(0, 3).Select(i => Child<Text>(playUI.transform, "Gem" + i)).ToArray();
        playUI._minimap = Node("Minimap", playUI.transform);
        // Hidden until the stage turns them on; while hidden, PrintScreen shows "-" for either
        // text.
        playUI._bossLeftTurnText.gameObject.SetActive(false);
        playUI._attackUpText.gameObject.SetActive(false);
        playUI._minimap.SetActive(false);
        playUI._goldText.text = "0";
        // Gold sits at (5, 3) and the gems run down the left at y 3, 2 and 1; Main passes these
        // transforms to CreateCoin and CreateGem.
        playUI._goldText.transform.position = new Vector3(5, 3, 0);
        for (int i = 0; i < 3; i++)
        {
            playUI._timeTrialGemText[i].text = "0";
            playUI._timeTrialGemText[i].transform.position = new Vector3(-5, 3 - i, 0);
        }

        AudioManager audio = new GameObject("Audio").AddComponent<AudioManager>();
        // PlayAudioSource finds its sound as a child by name, so each sound it is asked for needs
        // a child of exactly that name.
        foreach (string sound in new[] { "Destroy Platform", "Rise Platform", "GemGet" }) Child<AudioSource>(audio.transform, sound);
        // PlayBGM takes index 0 or 1 into this pair.
        audio._bgmSources = new[] { Child<AudioSource>(audio.transform, "BGM0"), Child<AudioSource>(audio.transform, "BGM1") };

        BossStageController stage = new GameObject("BossStage").AddComponent<BossStageController>();
        // The effects start as children of the stage; Carries tells which floor an effect marks by
        // comparing its parent with that floor.
        stage._attack2xUpTileEffect = Child<ParticleSystem>(stage.transform, "Attack2xUpTileEffect");
        stage._attack3xUpTileEffect = Child<ParticleSystem>(stage.transform, "Attack3xUpTileEffect");
        stage._healTileEffect = Child<ParticleSystem>(stage.transform, "HealTileEffect");

        // The player stands at the grid's near edge, on the boss portal tile that led here, facing
        // the centre; the InstantDungeonLava stage stands at z 280.
        Vector3 centre = isMain ? Vector3.zero : new Vector3(-0.5f, 0, 280);
        _portalTile = new GameObject("BossPortalTile").AddComponent<TargetTileController>();
        _portalTile._monsterObj = Node("BossPortal", _portalTile.transform);
        Node("ThemeChangePortal", _portalTile._monsterObj.transform);
        // The tile sits 1.25 left of the centre and 11.25 before it: at (-1.25, 0, -11.25) in Main
        // and at (-1.75, 0, 268.75) in InstantDungeon.
        _portalTile.transform.position = centre + new Vector3(-1.25f, 0, -11.25f);

        GameObject player = new GameObject("Player");
        player.transform.position = _portalTile.transform.position;
        // PlayerController.Jump moves along transform.forward, so facing the centre aims a jump
        // across the grid.
        player.transform.LookAt(centre);
        PlayerController playerCtrl = player.AddComponent<PlayerController>();
        // AttackToBossState gets the attack through this reference, so without it the first hit
        // would throw.
        playerCtrl._paramCtrl = player.AddComponent<PlayerParamController>();

        GameManager game = new GameObject("GameManager").AddComponent<GameManager>();
        game._gameMode = mode;
        // GameManager.Start hands this theme to the stage's InitBossStage; Forest goes with Main
        // and InstantDungeonLava with InstantDungeon, matching the centre chosen above.
        game._theme = isMain ? BackgroundManager.BackgroundTheme.Forest : BackgroundManager.BackgroundTheme.InstantDungeonLava;
        game._bossPortalTile = _portalTile;

        GameObject gold = new GameObject("GoldAction");
        Node("Coin", gold.transform).SetActive(false);
        _gold = gold.AddComponent<GetGoldActionController>();

        GameObject gem = new GameObject("GemAction");
        GameObject gemImage = new GameObject("GemImage", typeof(RectTransform));
        gemImage.transform.parent = gem.transform;
        gemImage.AddComponent<Image>().enabled = false;
        // Three sprites named Gem0 to Gem2, so SpriteChangeController.SetSprite takes indices 0 to
        // 2.
        gemImage.AddComponent<SpriteChangeController>()._sprites = Enumerable.Range(0, 3).Select(i => new Sprite { name = "Gem" + i }).ToArray();
        _gem = gem.AddComponent<GetGemActionController>();

        GameObject obelisk = new GameObject("Obelisk");
        _obelisk = obelisk.AddComponent<Renderer>();
        obelisk.AddComponent<ObeliskLightEffectController>();
    }

    /// <summary>
    /// Makes an empty object under parent and returns it.
    /// </summary>
    static GameObject Node(string name, Transform parent)
    {
        var node = new GameObject(name);
        node.transform.parent = parent;
        return node;
    }

    /// <summary>
    /// Calls Node and adds one component of type T, which it returns so the caller can store it in
    /// a field.
    /// </summary>
    static T Child<T>(Transform parent, string name) where T : Component
    {
        return Node(name, parent).AddComponent<T>();
    }

    public static void Main(string[] args)
    {
        // The seed is read only when a mode comes first, as in "Main 7"; a lone argument is always
        // taken as the mode.
        if (args.Length > 1) UnityEngine.Random.InitState(int.Parse(args[1]));
        // Enum.Parse is case-sensitive, so "main" throws; with no argument the mode is Main.
        BuildScene(args.Length > 0 ? Enum.Parse<GameManager.GameMode>(args[0]) : GameManager.GameMode.Main);
        // These first 10 s include Start of every behaviour, GameManager's among them, which
        // begins the encounter.
        HostLoop.Run(10);
        PrintScreen();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Extra spaces are dropped; an empty line matches no case, so it only runs the 10 s
            // and prints.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            PlayUIController ui = PlayUIController._sharedInstance;
            switch (words.FirstOrDefault())
            {
                case "hold":
                    // The press is seen in the first frame of the hold and sets PlayerController's
                    // _pressTime; the release is seen only in the first frame of the next Run. So
                    // "hold 1.2" spans 36 frames, or 1.2 s, and at _jumpSpeed 10 it asks for a
                    // 12-unit jump.
                    HostLoop.Press();
                    HostLoop.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                    HostLoop.Release();
                    break;
                case "coin":
                    _gold.CreateCoin(int.Parse(words[1]), ui._goldText.transform);
                    break;
                case "gem":
                    // A missing word or a non-number throws and ends the program; an index outside
                    // 0 to 2 throws at the array.
                    int index = int.Parse(words[1]), count = int.Parse(words[2]);
                    // The count is raised here, before CreateGem is handed the same index, count
                    // and destination text.
                    GameManager._sharedIntance._timeTrialGemCount[index] += count;
                    _gem.CreateGem(index, count, ui._timeTrialGemText[index].transform);
                    break;
            }
            HostLoop.Run(10);
            PrintScreen();
        }
    }

    // The grid with row 7 on top: '.' tile, 'G' safe, '2' '3' 'H' safe with that bonus, ' ' gone,
    // 'P' player, 'B' boss; then the texts.
    static void PrintScreen()
    {
        BossStageController stage = BossStageController._sharedInstance;
        PlayUIController ui = PlayUIController._sharedInstance;
        // Both positions are read once, after the 10 s, so a move still in progress shows where it
        // stands at that moment.
        Vector3 player = PlayerController._sharedInstance.transform.position, boss = stage._bossCtrl.transform.position;
        for (int row = 7; row >= 0; row--)
        {
            var cells = new StringBuilder();
            for (int col = 0; col < 8; col++)
            {
                // Row 3, column 5 gives the path "Row3/Floor5"; columns print left to right from 0
                // to 7.
                Transform floor = stage._centerAnchor.Find("Row" + row + "/Floor" + col);
                // 'P' wins over 'B' when both are within reach of one floor.
                cells.Append(Over(floor, player) ? 'P' : Over(floor, boss) ? 'B' : Cell(stage, floor));
            }
            Console.WriteLine("|" + cells + "|");
        }
        Console.WriteLine("turns left: " + Shown(ui._bossLeftTurnText) + "   attack up: " + Shown(ui._attackUpText) + "   boss hp: " + stage._bossCtrl._hp);
        Console.WriteLine("chest: " + ui._chestText.text + "   gold: " + ui._goldText.text + "   gems: " + string.Join(" ", ui._timeTrialGemText.Select(t => t.text)));
        // Prints two decimals with '.' as the separator, whatever the machine's culture.
        Console.WriteLine("obelisk _EmissionPower: " + _obelisk.sharedMaterial.GetFloat("_EmissionPower").ToString("0.00", CultureInfo.InvariantCulture)
            + "   earned chests: " + string.Join(" ", PlayerController._sharedInstance._earnedChestList));
        Console.WriteLine();
    }

    static bool Over(Transform floor, Vector3 point)
    {
        // Uses the same 1.25 reach on x and z as FindStandingTile but skips its renderer test, so
        // 'P' also shows over a gone tile.
        return Mathf.Abs(floor.position.x - point.x) <= 1.25f && Mathf.Abs(floor.position.z - point.z) <= 1.25f;
    }

    static char Cell(BossStageController stage, Transform floor)
    {
        Renderer renderer = floor.GetComponent<Renderer>();
        if (!renderer.enabled) return ' ';
        // Green marks a safe tile; any other colour, including none set, gives '.'.
        if (!renderer.material.GetColor("_Color").Equals(Color.green)) return '.';
        // Checks 2x, then 3x, then heal, so a floor holding more than one effect shows the first
        // found.
        return Carries(stage._attack2xUpTileEffect, floor) ? '2' : Carries(stage._attack3xUpTileEffect, floor) ? '3' : Carries(stage._healTileEffect, floor) ? 'H' : 'G';
    }

    static bool Carries(ParticleSystem effect, Transform floor)
    {
        // An effect counts only while it is under this floor and itself active, whatever its
        // parents are.
        return effect.transform.parent == floor && effect.gameObject.activeSelf;
    }

    static string Shown(Text text)
    {
        // A hidden text prints "-" instead of its last value.
        return text.gameObject.activeSelf ? text.text : "-";
    }
}
