/*
 * Keeps the run's state: mode and theme, whether the boss stage is on, the boss portal tile, gold
 * and time-trial gems. The scene it starts in is the boss stage (in Main the player came through
 * the boss portal tile, in InstantDungeon it is the run's end), so Start begins the encounter.
 */
using UnityEngine;

public class GameManager : MonoBehaviour {

	public static GameManager _sharedIntance = null;

	public enum GameMode { Main, InstantDungeon }

	public GameMode _gameMode = GameMode.Main;
	public BackgroundManager.BackgroundTheme _theme = BackgroundManager.BackgroundTheme.Forest;
	public bool _isBossStage = false;
	public TargetTileController _bossPortalTile = null;
	public TargetTileController _targetTile = null;

	public int _goldCount = 0;
	public int[] _timeTrialGemCount = new int[3];

	void Awake()
	{
		_sharedIntance = this;
	}

	void Start()
	{
		BossStageController._sharedInstance.InitBossStage(_theme);
		BossStageController._sharedInstance.PlayBossStageCameraAction();
		BossStageController._sharedInstance.PlayBossEntranceAction();
	}

	// Puts a new target tile one step ahead of the player.
	public void GenerateTargetTile()
	{
		Transform player = PlayerController._sharedInstance.transform;
		GameObject tile = (GameObject)Instantiate(Resources.Load("Prefab/Background/Component/TargetTile"));
		tile.transform.position = player.position + player.forward * 5.0f;
		_targetTile = tile.GetComponent<TargetTileController>();
	}

	public void SetTarget(bool isOpenInput)
	{
		PlayerController._sharedInstance.SetNextTarget(_targetTile.transform);
		PlayerController._sharedInstance.SetWaitInput(!isOpenInput);
	}
}
