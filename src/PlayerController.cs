/*
 * The player. While its input is open, a press and release of the mouse jumps toward the next
 * target, _jumpSpeed units for each second held. In the boss stage the jump lands on the standing
 * tile under the landing point, and the stage resolves the turn; after a safe landing the boss
 * destroys that tile and the player hits the boss from it.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerController : MonoBehaviour {

	public static PlayerController _sharedInstance = null;

	public PlayerParamController _paramCtrl = null;
	public int _attackBonus = 1;
	public List<TargetTileController.ChestType> _earnedChestList = new List<TargetTileController.ChestType>();

	public float _jumpSpeed = 10.0f;
	public bool _isWaitInput = true;
	public Transform _nextTarget = null;
	// The boss stage tile of the last jump; null after a jump into a hole or off the grid.
	public GameObject _landingTile = null;

	float _pressTime = 0.0f;

	void Awake()
	{
		_sharedInstance = this;
	}

	void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			_pressTime = Time.time;
		}
		if (Input.GetMouseButtonUp(0) && !_isWaitInput && _nextTarget != null)
		{
			Jump((Time.time - _pressTime) * _jumpSpeed);
		}
	}

	void Jump(float distance)
	{
		Vector3 point = transform.position + transform.forward * distance;
		bool isBossStage = GameManager._sharedIntance._isBossStage;
		_landingTile = isBossStage ? FindStandingTile(point) : null;
		if (_landingTile != null)
		{
			point = _landingTile.transform.position;
		}
		iTween.MoveTo(gameObject, iTween.Hash("x", point.x, "y", point.y, "z", point.z, "time", 0.5f, "easetype", iTween.EaseType.easeInOutQuad));

		if (isBossStage)
		{
			SetWaitInput(true);
			BossStageController._sharedInstance.CheckSafeLanding(_landingTile);
			BossStageController._sharedInstance.PlayBossStageAction();
		}
	}

	// Row r/Floor c of the stage's anchor whose renderer is on, with x and z within 1.25 of the point.
	GameObject FindStandingTile(Vector3 point)
	{
		Transform anchor = BossStageController._sharedInstance._centerAnchor;
		for (int row = 0; row < 8; row++)
		{
			for (int col = 0; col < 8; col++)
			{
				Transform floor = anchor.Find("Row" + row + "/Floor" + col);
				if (floor.GetComponent<Renderer>().enabled && Mathf.Abs(floor.position.x - point.x) <= 1.25f && Mathf.Abs(floor.position.z - point.z) <= 1.25f)
				{
					return floor.gameObject;
				}
			}
		}
		return null;
	}

	// Remembers the target and turns to face it, staying level.
	public void SetNextTarget(Transform target)
	{
		_nextTarget = target;
		transform.LookAt(new Vector3(target.position.x, transform.position.y, target.position.z));
	}

	public void SetWaitInput(bool isWaitInput)
	{
		_isWaitInput = isWaitInput;
	}

	// The hit is the attack times the bonus, x2 on the 2x tile and x3 on the 3x tile; then the
	// player drops back to the ground.
	public void AttackToBossState()
	{
		BossStageController stage = BossStageController._sharedInstance;
		int multiple = stage._isAttack2X ? 2 : stage._isAttack3X ? 3 : 1;
		stage._bossCtrl._hp -= _paramCtrl.GetAttack() * _attackBonus * multiple;
		iTween.MoveTo(gameObject, iTween.Hash("y", 0.0f, "time", 0.5f, "easetype", iTween.EaseType.easeInOutQuad));
	}

	public void ClearBoss()
	{
		_nextTarget = null;
		SetWaitInput(true);
	}

	public void InstantDungeonClear()
	{
		GameManager._sharedIntance._isBossStage = false;
		SetWaitInput(true);
		GameUIController._sharedInstance.ScreenFadeInOut(false);
	}
}
