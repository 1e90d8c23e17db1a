/*
 * Runs one boss encounter on an 8x8 floor grid of 64 tiles. InitBossStage builds or resets the
 * grid and positions the boss, and PlayBossEntranceAction drops the four centre tiles and starts
 * the first turn. Each turn, PickSafeFloor lowers the previous safe tiles, then picks up to ten
 * new green tiles and places the 2x, 3x and heal effects on up to three of them. CheckSafeLanding,
 * DestroyFloor and BossStageActionCoroutine then resolve the player's jump, the tile collapse and
 * the boss attack. The stage ends in BossStageClearCoroutine, or in BossStageFailedCoroutine after
 * turn 6.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections;
using System.Collections.Generic;

public class BossStageController : MonoBehaviour {

	/// <summary>
	/// Singleton reference that other controllers use to reach this stage; Awake sets it and
	/// OnDestroy clears it.
	/// </summary>
	public static BossStageController _sharedInstance = null;

	public Transform _centerAnchor = null;
	/// <summary>
	/// Tiles that are still standing and can be picked as safe this turn; a tile is in at most one
	/// of the two lists.
	/// </summary>
	List<GameObject> _floorList = new List<GameObject>();
	/// <summary>
	/// Tiles chosen as safe for the current turn, coloured green; PickSafeFloor moves them back
	/// into _floorList at the start of the next turn.
	/// </summary>
	List<GameObject> _safeFloorList = new List<GameObject>();

	public BossController _bossCtrl = null;
	public GameObject _backgroundObj = null;

	public Transform _cameraActionTransform = null;

	/// <summary>
	/// Set by the first match in CheckSafeLanding and cleared each turn; while it is true, later
	/// landings are ignored and the rising platform carries the player.
	/// </summary>
	public bool _isSafeLanding = false;
	Transform _landingFloor = null;

	/// <summary>
	/// Compared against 6 in PickSafeFloor to end a failed stage; this class only ever resets it to
	/// 0.
	/// </summary>
	public int _bossStageTurn = 0;

	public ParticleSystem _attack2xUpTileEffect = null;
	public ParticleSystem _attack3xUpTileEffect = null;
	public ParticleSystem _healTileEffect = null;

	/// <summary>
	/// These three point at the safe tiles that carry each bonus effect this turn; a null field
	/// means that bonus was not placed.
	/// </summary>
	Transform _attack2xUpTileTransform = null;
	Transform _attack3xUpTileTransform = null;
	Transform _healTileTransform = null;
	
	public bool _isAttack2X = false;
	public bool _isAttack3X = false;
	public bool _isHeal = false;

	//For Achievement
	public bool _isDisplayUI = false;
	/// <summary>
	/// Incremented on every boss entrance and never reset here, so clear and fail analytics are
	/// sent only for the first encounter.
	/// </summary>
	public int _entranceCount = 0;

	void Awake()
	{
		_sharedInstance = gameObject.GetComponent<BossStageController>();
	}

	/// <summary>
	/// Can be called again on a later run. The first call instantiates the anchor and 64 floors,
	/// and later calls find the same floors by their Row/Floor path and restore their position,
	/// colour and visibility, which also brings back tiles hidden by DestroyFloor.
	/// </summary>
	public void InitBossStage(BackgroundManager.BackgroundTheme theme)
	{
		_isDisplayUI = false;
		_bossStageTurn = 0;
		PlayUIController._sharedInstance.SetBossLeftTurnUI(_sharedInstance._bossStageTurn);
		_landingFloor = null;
		_isSafeLanding = false;


		// Cleared first so that both branches below fill it with exactly 64 tiles in row-major
		// order, where index = row * 8 + col.
		_floorList.Clear();
		string themeName = theme.ToString();

		if (_centerAnchor == null) {
			GameObject anchor = (GameObject)Instantiate(Resources.Load("Prefab/Background/" + themeName + "/BossStage/BossStageFloorAnchor"));
			anchor.transform.parent = transform;
			if (theme == BackgroundManager.BackgroundTheme.InstantDungeonLava) {
				transform.position = new Vector3 (-0.5f, 0.1f, 280);
			} 
			anchor.transform.localPosition = Vector3.zero;
			_centerAnchor = anchor.transform;

			// Tiles in a row are spaced 2.5 apart starting at -8.75, so columns 0 to 7 run from
			// -8.75 to 8.75, centred on the row.
			for (int row = 0; row < 8; row++)
			{
				for (int col = 0; col < 8; col++)
				{
					// The floor prefab path is always the Forest one, whatever theme was passed.
					GameObject floor = (GameObject)Instantiate(Resources.Load("Prefab/Background/Forest/BossStage/Floor"));
					floor.transform.parent = _centerAnchor.Find("Row" + row);
					floor.name = "Floor" + col;
					floor.transform.localPosition = new Vector3(-8.75f + col * 2.5f, -5.0f, 0.0f);
					_floorList.Add(floor);
				}
			}
		}
		else
		{
			for (int row = 0; row < 8; row++)
			{
				for (int col = 0; col < 8; col++)
				{
					GameObject floor = _centerAnchor.Find("Row" + row + "/Floor" + col).gameObject;
					floor.transform.localPosition = new Vector3(-8.75f + col * 2.5f, -5.0f, 0.0f);
					_floorList.Add(floor);
					floor.GetComponent<Renderer>().material.SetColor("_Color", Color.white);
					floor.GetComponent<Renderer>().material.SetColor("_Emission", Color.black);
					floor.GetComponent<Renderer>().enabled = true;
				}
			}
		}
		if (_cameraActionTransform == null)
		{
			_cameraActionTransform = _centerAnchor.transform.Find("CameraNode");
		}
		// The end background is created once, and only for the Forest theme; other themes get none
		// here.
		if (theme == BackgroundManager.BackgroundTheme.Forest)
		{
			if (_backgroundObj == null) {
				_backgroundObj = (GameObject)Instantiate (Resources.Load ("Prefab/Background/Forest/Boss_Forest_End"));
				_backgroundObj.transform.parent = _centerAnchor;
				_backgroundObj.transform.localPosition = new Vector3 (-15.0f, -12.0f, -30.0f);
			}
		}

		// The boss is created once and reused; every init puts it back at the same local pose off
		// the edge of the grid.
		if (_bossCtrl == null)
		{
			GameObject boss = (GameObject)Instantiate(Resources.Load("Prefab/Enemy/" + themeName + "/Minotaurs"));
			_bossCtrl = boss.GetComponent<BossController>();
			_bossCtrl.transform.parent = transform;
		}
		_safeFloorList.Clear();

		_bossCtrl.transform.localPosition = new Vector3(-17.2f, 11.7f, 25.7f);
		_bossCtrl.transform.localRotation = Quaternion.Euler(0.0f, -210.0f, 0.0f);

		// Bonus effects stay hidden until PickSafeFloor parents them to new tiles.
		_attack2xUpTileEffect.gameObject.SetActive(false);
		_attack3xUpTileEffect.gameObject.SetActive(false);
		_healTileEffect.gameObject.SetActive(false);
	}

	public void PlayBossStageCameraAction()
	{
		_centerAnchor.GetComponent<Animation>().Play("BossStageEntranceAngle");
	}

	public void PlayBossEntranceAction()
	{
		StartCoroutine(BossEntraceAction());
		if (GameManager._sharedIntance._gameMode == GameManager.GameMode.InstantDungeon) {
			Analytics.CustomEvent ("Dungeon", new Dictionary<string, object>{
				{ "Entrance Boss Stage", true },
			});
		}
	}

	/// <summary>
	/// Timed entrance sequence. It marks the game as in boss stage, plays the boss entrance, moves
	/// the camera, collapses the centre of the grid with a shake, shows the turn UI and picks the
	/// first safe tiles. Only after that does it aim the player at the anchor and release its input
	/// wait.
	/// </summary>
	IEnumerator BossEntraceAction()
	{
		GameManager._sharedIntance._isBossStage = true;

		_entranceCount += 1;

		_bossCtrl.BossEntrance(_centerAnchor);

		yield return new WaitForSeconds(0.5f);

		CameraController._sharedInstance.SetBossEntranceAngle(_bossCtrl.transform);
		
		yield return new WaitForSeconds(0.5f);

		CameraController._sharedInstance.CameraShakeOn(new Vector3(0.0f, 0.5f, 0.0f), 0.5f);

		// Indices 27, 28, 35 and 36 are rows 3 and 4, columns 3 and 4, the centre 2x2 block. They
		// are removed in descending order because each removal shifts the later list entries down;
		// after removing 36, index 35 still refers to the same tile.
		DestroyFloorAtIndex(36);
		DestroyFloorAtIndex(35);
		DestroyFloorAtIndex(28);
		DestroyFloorAtIndex(27);

		AudioManager.GetSharedInstance().PlayAudioSource("Destroy Platform");

		yield return new WaitForSeconds(3.0f);

		PlayUIController._sharedInstance.SetOnOffBossLeftTurnUI(true);
		_isDisplayUI = true;

		CameraController._sharedInstance.SetBossStageWaitInputAngle(_centerAnchor);

		PickSafeFloor();
		yield return new WaitForSeconds(0.5f);
		PlayerController._sharedInstance.SetNextTarget(_centerAnchor);
		PlayerController._sharedInstance.SetWaitInput(false);
	}

	/// <summary>
	/// Shows a crash effect 5 units above the tile, then lowers and hides the tile. The tile is
	/// taken out of _floorList, so it can never be chosen as safe again until the next
	/// InitBossStage.
	/// </summary>
	void DestroyFloorAtIndex(int index)
	{
		GameObject effect = (GameObject)Instantiate(Resources.Load("Prefab/Effect/FloorCrashEffect"));
		effect.transform.position = _floorList[index].transform.position + new Vector3(0.0f, 5.0f, 0.0f);
		Destroy(effect, 3.0f);

		_floorList[index].transform.position = new Vector3(_floorList[index].transform.position.x, -5.0f, _floorList[index].transform.position.z);
		_floorList[index].GetComponent<Renderer>().material.SetColor("_Color", Color.white);
		_floorList[index].GetComponent<Renderer>().material.SetColor("_Emission", Color.black);
		_floorList[index].GetComponent<Renderer>().enabled = false;
		_floorList.Remove(_floorList[index]);
	}

	/// <summary>
	/// Starts a turn. It returns last turn's safe tiles to the pool and sorts the pool by angle
	/// from the player's facing. It then either ends a failed stage at turn 6 or picks new safe and
	/// bonus tiles.
	/// </summary>
	public void PickSafeFloor()
	{
		PlayUIController._sharedInstance.SetOnOffAttackUpUI(false, 0, 0);

		// Runs backwards because each pass removes the last element; the tiles sink back to y = -5
		// and lose their green colour.
		for (int i = _safeFloorList.Count - 1; i >= 0; i--)
		{
			iTween.MoveTo(_safeFloorList[i], iTween.Hash("y", -5.0f, "time", 1.0f, "easetype", iTween.EaseType.easeInOutQuad));
			
			_safeFloorList[i].GetComponent<Renderer>().material.SetColor("_Color", Color.white);
			_safeFloorList[i].GetComponent<Renderer>().material.SetColor("_Emission", Color.black);
			_floorList.Add(_safeFloorList[i]);
			_safeFloorList.Remove(_safeFloorList[i]);
		}

		// After sorting, the tiles the player faces most directly come first; the biased pick
		// below depends on this order.
		_floorList.Sort(floorSorting);
		_safeFloorList.Clear();

		if (_bossStageTurn == 6)
		{
			if (_bossCtrl._hp > 0) BossStageFailed();
		}
		else
		{
			_isSafeLanding = false;
			_landingFloor = null;

			_isAttack2X = false;
			_isAttack3X = false;
			_isHeal = false;

			_attack2xUpTileTransform = null;
			_attack3xUpTileTransform = null;
			_healTileTransform = null;

			// Up to ten safe tiles per turn; with 7 tiles left, at most those 7 are taken.
			int randomCount = _floorList.Count >= 10 ? 10 : _floorList.Count;

			List<GameObject> nearFloorList = new List<GameObject>();
			for (int i = 0; i < randomCount && _floorList.Count > 0; i++)
			{
				//타일 수가 많아질수록 Player, Boss 근처(플레이어가 바라보는 방향)의 타일을 선택할 확률이 높음.
				//그런 타일은 플레이 하는데 방해가 되므로 제한함. 따라서 강제로 땅 밑에 타일이 선출되도록 함.
				int randomTile = Random.Range(0, (i < 2 ? _floorList.Count / 3 : _floorList.Count));
				GameObject floor = _floorList[randomTile];

				// Distances ignore the tile's height. A tile within 5 units of the boss or the
				// player is set aside for this turn, and i-- retries the same pick slot with
				// another tile; the picks stop early when no tile is left to try.
				if (Vector3.Distance(new Vector3(floor.transform.position.x, 0, floor.transform.position.z), _bossCtrl.transform.position) > 5.0f)
				{
					if (Vector3.Distance(new Vector3(floor.transform.position.x, 0, floor.transform.position.z), PlayerController._sharedInstance.transform.position) > 5.0f)
					{
						_floorList.Remove(floor);
						floor.GetComponent<Renderer>().material.SetColor("_Color", Color.green);
						floor.GetComponent<Renderer>().material.SetColor("_Emission", Color.green);
						_safeFloorList.Add(floor);
					}
					else
					{
						_floorList.Remove(floor);
						nearFloorList.Add(floor);
						i--;
						continue;
					}
				}
				else
				{
					_floorList.Remove(floor);
					nearFloorList.Add(floor);
					i--;
					continue;
				}
			}
			_floorList.AddRange(nearFloorList);

			// Indices are drawn without replacement, so the 2x, 3x and heal effects always land on
			// three different tiles when there are at least three safe tiles. With one safe tile,
			// only the 2x effect is placed, and with none, no effect is placed.
			if (_safeFloorList.Count == 0) return;
			List<int> indexList = new List<int>();
			for (int i = 0; i < _safeFloorList.Count; i++)
			{
				indexList.Add(i);
			}

			int randomIndex = indexList[Random.Range(0, indexList.Count)];
			indexList.Remove(randomIndex);
			_attack2xUpTileEffect.transform.parent = _safeFloorList[randomIndex].transform;
			_attack2xUpTileEffect.transform.localPosition = new Vector3(0.0f, 2.5f, 0.0f);
			_attack2xUpTileEffect.gameObject.SetActive(true);
			_attack2xUpTileTransform = _safeFloorList[randomIndex].transform;

			if (indexList.Count > 0)
			{
				randomIndex = indexList[Random.Range(0, indexList.Count)];
				indexList.Remove(randomIndex);
				_attack3xUpTileEffect.transform.parent = _safeFloorList[randomIndex].transform;
				_attack3xUpTileEffect.transform.localPosition = new Vector3(0.0f, 2.5f, 0.0f);
				_attack3xUpTileEffect.gameObject.SetActive(true);
				_attack3xUpTileTransform = _safeFloorList[randomIndex].transform;
			}
			if (indexList.Count > 0)
			{
				randomIndex = indexList[Random.Range(0, indexList.Count)];
				indexList.Remove(randomIndex);
				_healTileEffect.transform.parent = _safeFloorList[randomIndex].transform;
				_healTileEffect.transform.localPosition = new Vector3(0.0f, 2.5f, 0.0f);
				_healTileEffect.gameObject.SetActive(true);
				_healTileTransform = _safeFloorList[randomIndex].transform;
			}

			// Bonus tiles are raised to -4.7 and plain safe tiles to -4.8, so bonus tiles stand
			// slightly higher than the rest.
			foreach (GameObject floor in _safeFloorList)
			{
				if (floor.transform == _attack2xUpTileTransform || floor.transform == _attack3xUpTileTransform || floor.transform == _healTileTransform)
				{
					iTween.MoveTo(floor, iTween.Hash("y", -4.7f, "time", 1.0f, "easetype", iTween.EaseType.easeInOutQuad));
				}
				else
				{
					iTween.MoveTo(floor, iTween.Hash("y", -4.8f, "time", 1.0f, "easetype", iTween.EaseType.easeInOutQuad));
				}
			}
		}
	}

	/// <summary>
	/// Comparison for List.Sort: ascending angle between the tile direction and the player's
	/// forward vector, so a tile straight ahead (0 degrees) sorts before one behind (180 degrees).
	/// </summary>
	int floorSorting(GameObject p1, GameObject p2)
	{
		float p1Angle = Vector3.Angle(p1.transform.position - PlayerController._sharedInstance.transform.position, PlayerController._sharedInstance.transform.forward);
		float p2Angle = Vector3.Angle(p2.transform.position - PlayerController._sharedInstance.transform.position, PlayerController._sharedInstance.transform.forward);

		if (p1Angle < p2Angle) return -1;
		else if (p1Angle > p2Angle) return 1;

		return 0;
	}

	/// <summary>
	/// The first safe tile landed on in a turn counts; landing on a non-safe tile changes nothing.
	/// Once matched, all other safe tiles are turned back to white, so only the landed tile stays
	/// green.
	/// </summary>
	public void CheckSafeLanding(GameObject go)
	{
		Debug.Log ("Check Safe Landing");
		if (!_isSafeLanding && _safeFloorList.Contains(go)) {
			foreach (GameObject safe in _safeFloorList) {
				if (safe == go) {
					_isSafeLanding = true;
					_landingFloor = go.transform;

					// The UI shows both attack values before and after the multiplier. For
					// example, with base 20 and bonus 2, attackPower is 40, and on the 3x tile the
					// UI shows 40 and 120.
					float attackPower = PlayerController._sharedInstance._paramCtrl.GetAttack () * PlayerController._sharedInstance._attackBonus;
					int multipleCount = 1;

					if (_attack2xUpTileTransform == _landingFloor) {
						_isAttack2X = true;
						GameDataManager.AddAchievementCount(GameDataManager.AchievementID.GetMultiplePower, 1);
						multipleCount *= 2;
						_attack2xUpTileEffect.gameObject.SetActive (false);
					}
					if (_attack3xUpTileTransform == _landingFloor) {
						_isAttack3X = true;
						GameDataManager.AddAchievementCount(GameDataManager.AchievementID.GetMultiplePower, 1);
						multipleCount *= 3;
						_attack3xUpTileEffect.gameObject.SetActive (false);
					}
					// The heal tile only sets _isHeal; it does not change multipleCount, so it
					// shows no attack UI.
					if (_healTileTransform == _landingFloor) {
						_isHeal = true;
					}

					if (multipleCount > 1) {
						PlayUIController._sharedInstance.SetOnOffAttackUpUI (true, (int)attackPower, (int)(attackPower * multipleCount));
					}
				} else {
					safe.GetComponent<Renderer>().material.SetColor("_Color", Color.white);
					safe.GetComponent<Renderer>().material.SetColor("_Emission", Color.black);
				}
			}
		}

	}

	/// <summary>
	/// Hides a tile and removes it from the safe list without returning it to _floorList, so it
	/// stays out of play for the rest of the stage. If it is the tile the player landed on, the
	/// player switches to attacking the boss.
	/// </summary>
	public void DestroyFloor(GameObject floor)
	{
		AudioManager.GetSharedInstance ().PlayAudioSource ("Destroy Platform");

		floor.transform.position = new Vector3 (floor.transform.position.x, -5.0f, floor.transform.position.z);
		floor.GetComponent<Renderer>().enabled = false;
		floor.GetComponent<Renderer>().material.SetColor("_Color", Color.white);
		floor.GetComponent<Renderer>().material.SetColor("_Emission", Color.black);

		_safeFloorList.Remove(floor);

		if (floor.transform == _landingFloor)
		{
			PlayerController._sharedInstance.AttackToBossState();
		}
	}

	public void PlayBossStageAction()
	{
		StartCoroutine(BossStageActionCoroutine());
	}

	/// <summary>
	/// Turn resolution. After the camera turns to the boss, all safe tiles rise from below to y =
	/// 0. The player rises to y = 5 only after a safe landing. The boss attacks 1.5 seconds later.
	/// </summary>
	IEnumerator BossStageActionCoroutine()
	{
		yield return new WaitForSeconds(0.5f);

		CameraController._sharedInstance.SetBossStageWaitInputAngle(_bossCtrl.transform);

		yield return new WaitForSeconds(1.0f);

		foreach(GameObject go in _safeFloorList)
		{
			iTween.MoveTo(go, iTween.Hash("y", 0, "time", 1.0f, "easetype", iTween.EaseType.easeInOutQuad));
		}

		AudioManager.GetSharedInstance().PlayAudioSource("Rise Platform");
		
		if (_isSafeLanding)
		{
			iTween.MoveTo(PlayerController._sharedInstance.gameObject, iTween.Hash("y", 5, "time", 1.0f, "easetype", iTween.EaseType.easeInOutQuad));
		}

		yield return new WaitForSeconds(1.5f);

		CameraController._sharedInstance.SetBossStageBattleAngle (_bossCtrl.transform);
		_bossCtrl.Attack();
	}

	public void BossStageClear()
	{
		StartCoroutine(BossStageClearCoroutine());
	}

	/// <summary>
	/// Clear sequence. After a short delay, it resets the boss level and hp, shows a mode-specific
	/// chest, and records the reward. It then either ends the dungeon or returns the player to the
	/// main map through a portal.
	/// </summary>
	IEnumerator BossStageClearCoroutine()
	{
		yield return new WaitForSeconds(2.0f);
		_isDisplayUI = false;

		PlayUIController._sharedInstance.SetOnOffBossLeftTurnUI (false);

		_bossCtrl._bossLevel = 0;
		_bossCtrl._hp = 0;

		GameObject chest = null;
		if (GameManager._sharedIntance._gameMode == GameManager.GameMode.Main) {
			chest = (GameObject)Instantiate (Resources.Load ("Prefab/Background/Component/LargeChest"));
			// The chest sits 1.2 units in front of the boss and 0.3 units to its left, facing the
			// player.
			chest.transform.position = _bossCtrl.transform.position + _bossCtrl.transform.forward * 1.2f + _bossCtrl.transform.right * -0.3f;
			chest.transform.LookAt (PlayerController._sharedInstance.transform.position);
			if (_entranceCount == 1) {
				Analytics.CustomEvent ("Game", new Dictionary<string, object> {
					{ "Boss Clear", true },
				});
			}
			// Reports full progress (100.0) for an achievement on Google Play Games; the callback
			// only logs.
			GooglePlayGames.PlayGamesPlatform.Instance.ReportProgress("YOUR_ACHIEVEMENT_ID", 100.0, (bool success) => {
				Debug.Log("Acheivement Unlock Success");
			});
		} else {
			chest = (GameObject)Instantiate (Resources.Load ("Prefab/Background/Component/GreatChest"));
			chest.transform.position = _bossCtrl.transform.position + _bossCtrl.transform.forward * 1.2f + _bossCtrl.transform.right * -0.3f;
			chest.transform.rotation = Quaternion.Euler (0.0f, Random.value * 360.0f, 0.0f);
			chest.transform.LookAt (PlayerController._sharedInstance.transform.position);

			GameDataManager.AddAchievementCount (GameDataManager.AchievementID.RiverOfFlame_Clear, 1);
			Analytics.CustomEvent ("Dungeon", new Dictionary<string, object> {
				{ "Boss Clear", true },
			});
		}

		CameraController._sharedInstance.SetBossStageBattleAngle(chest.transform);

		yield return new WaitForSeconds(3.0f);

		// The chest is only hidden here; in Main mode its position is still read for the portal
		// below before it is destroyed.
		chest.gameObject.SetActive(false);

		if (GameManager._sharedIntance._gameMode == GameManager.GameMode.Main) {
			PlayerController._sharedInstance._earnedChestList.Add (TargetTileController.ChestType.Large);
			PlayUIController._sharedInstance.PlayGetChestUI (TargetTileController.ChestType.Large);
		} else {
			PlayerController._sharedInstance._earnedChestList.Add (TargetTileController.ChestType.Great);
			PlayUIController._sharedInstance.PlayGetChestUI (TargetTileController.ChestType.Great);
		}

		PlayerController._sharedInstance.ClearBoss();

		yield return new WaitForSeconds(2.0f);

		if (GameManager._sharedIntance._gameMode == GameManager.GameMode.InstantDungeon)
		{
			AudioManager.GetSharedInstance().StopBGM();

			PlayerController._sharedInstance.InstantDungeonClear();
		}
		else
		{
			GameObject portalObj = (GameObject)Instantiate(Resources.Load("Prefab/Effect/BossStagePortal"));
			portalObj.transform.position = chest.transform.position + new Vector3(0.0f, 1.5f, 0.0f);
			ParticleSystem portal = portalObj.GetComponent<ParticleSystem>();
			portal.Play();
			
			yield return new WaitForSeconds(1.0f);

			GameUIController._sharedInstance.ScreenFadeInOut(false);

			yield return new WaitForSeconds(0.3f);

			GameUIController._sharedInstance.ScreenFadeInOut(true);
			AudioManager.GetSharedInstance().StopBGM();
			AudioManager.GetSharedInstance().PlayBGM(1, 1f);

			// Reads the boss portal tile's position before the reference is cleared two lines
			// below. The camera is placed 9 up and 5 back from the player.
			PlayerController._sharedInstance.transform.position = GameManager._sharedIntance._bossPortalTile._monsterObj.transform.position;
			CameraController._sharedInstance.transform.position = PlayerController._sharedInstance.transform.position + new Vector3(0.0f, 9.0f, -5.0f);

			GameManager._sharedIntance._isBossStage = false;

			GameManager._sharedIntance._bossPortalTile._monsterObj.transform.Find("ThemeChangePortal").gameObject.SetActive(false);
			// Cleared only after its ThemeChangePortal child is disabled, since that lookup goes
			// through this reference.
			GameManager._sharedIntance._bossPortalTile = null;
			
			//player position setting
			GameManager._sharedIntance.GenerateTargetTile();
			GameManager._sharedIntance.SetTarget(true);
			PlayUIController._sharedInstance.SetOnOffMinimap(true);

			//Destroy Boss Reward Chest
			Destroy(chest);

		}
	}

	void BossStageFailed()
	{
		StartCoroutine(BossStageFailedCoroutine());
	}

	/// <summary>
	/// Failure sequence, reached from PickSafeFloor when turn 6 starts with the boss still alive.
	/// In InstantDungeon mode, it watches the boss run away and then ends the dungeon. In other
	/// modes, it plays the same portal return to the main map as a clear, but gives no chest.
	/// </summary>
	IEnumerator BossStageFailedCoroutine()
	{
		if (GameManager._sharedIntance._gameMode == GameManager.GameMode.InstantDungeon)
		{
			Analytics.CustomEvent ("Dungeon", new Dictionary<string, object> {
				{ "Boss Clear", false },
			});
			// An empty object 1 unit above the boss serves as the camera target, since the boss is
			// about to move away.
			GameObject go = new GameObject();
			go.transform.position = _bossCtrl.transform.position + new Vector3(0.0f, 1.0f, 0.0f);
			
			CameraController._sharedInstance.SetBossStageBattleAngle(go.transform);

			yield return new WaitForSeconds(2.0f);

			_bossCtrl.Runaway();

			yield return new WaitForSeconds(3.0f);

			PlayerController._sharedInstance.InstantDungeonClear();
		}
		else
		{
			if (_entranceCount == 1) {
				Analytics.CustomEvent ("Game", new Dictionary<string, object> {
					{ "Boss Clear", false },
				});
			}

			// The portal is created at once so the camera can frame it, but it plays only after
			// the boss has run away.
			GameObject portalObj = (GameObject)Instantiate(Resources.Load("Prefab/Effect/BossStagePortal"));
			portalObj.transform.position = _bossCtrl.transform.position + new Vector3(0.0f, 1.5f, 0.0f);
			ParticleSystem portal = portalObj.GetComponent<ParticleSystem>();

			CameraController._sharedInstance.SetBossStageBattleAngle (portal.transform);
			
			yield return new WaitForSeconds(2.0f);

			PlayUIController._sharedInstance.SetOnOffBossLeftTurnUI (false);
			_bossCtrl.Runaway();

			yield return new WaitForSeconds(3.0f);

			portal.Play();
			
			yield return new WaitForSeconds(1.0f);
			
			GameUIController._sharedInstance.ScreenFadeInOut(false);
			
			yield return new WaitForSeconds(0.3f);

			GameUIController._sharedInstance.ScreenFadeInOut(true);
			
			AudioManager.GetSharedInstance().StopBGM();
			AudioManager.GetSharedInstance().PlayBGM(1, 1f);

			PlayerController._sharedInstance.transform.position = GameManager._sharedIntance._bossPortalTile._monsterObj.transform.position;
			CameraController._sharedInstance.transform.position = PlayerController._sharedInstance.transform.position + new Vector3(0.0f, 9.0f, -5.0f);
			
			GameManager._sharedIntance._isBossStage = false;
			
			GameManager._sharedIntance._bossPortalTile._monsterObj.transform.Find("ThemeChangePortal").gameObject.SetActive(false);
			GameManager._sharedIntance._bossPortalTile = null;
			
			//player position setting
			GameManager._sharedIntance.GenerateTargetTile();
			GameManager._sharedIntance.SetTarget(true);
			PlayUIController._sharedInstance.SetOnOffMinimap(true);
		}
	}

	/// <summary>
	/// Clears the static reference so other code does not keep using a destroyed controller.
	/// </summary>
	void OnDestroy()
	{
		_backgroundObj = null;
		_sharedInstance = null;
	}
}
