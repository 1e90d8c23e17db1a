/*
 * The stage's boss. It enters onto the grid's centre; after each jump of the player it attacks,
 * destroying a safe landing tile (the player then hits it), and the stage either clears or goes on
 * to its next turn. After the last turn it runs away.
 */
using UnityEngine;
using System.Collections;

public class BossController : MonoBehaviour {

	public int _hp = 0;
	public int _maxHp = 100;
	public int _bossLevel = 0;

	public void BossEntrance(Transform target)
	{
		_hp = _maxHp;
		iTween.MoveTo(gameObject, iTween.Hash("x", target.position.x, "y", target.position.y, "z", target.position.z, "time", 1.0f, "easetype", iTween.EaseType.easeInOutQuad));
	}

	public void Attack()
	{
		StartCoroutine(AttackCoroutine());
	}

	IEnumerator AttackCoroutine()
	{
		BossStageController stage = BossStageController._sharedInstance;
		PlayerController player = PlayerController._sharedInstance;
		FaceLevel(player.transform.position);

		yield return new WaitForSeconds(0.5f);

		if (stage._isSafeLanding)
		{
			stage.DestroyFloor(player._landingTile);
		}
		if (_hp <= 0)
		{
			stage.BossStageClear();
		}
		else
		{
			stage._bossStageTurn += 1;
			PlayUIController._sharedInstance.SetBossLeftTurnUI(stage._bossStageTurn);
			stage.PickSafeFloor();
			if (stage._bossStageTurn < 6)
			{
				CameraController._sharedInstance.SetBossStageWaitInputAngle(stage._centerAnchor);
				player.SetNextTarget(stage._centerAnchor);
				player.SetWaitInput(false);
			}
		}
	}

	// Turns away from the player and leaves the grid.
	public void Runaway()
	{
		FaceLevel(transform.position * 2.0f - PlayerController._sharedInstance.transform.position);
		Vector3 exit = transform.position + transform.forward * 30.0f;
		iTween.MoveTo(gameObject, iTween.Hash("x", exit.x, "z", exit.z, "time", 2.0f, "easetype", iTween.EaseType.easeInOutQuad));
	}

	void FaceLevel(Vector3 point)
	{
		transform.LookAt(new Vector3(point.x, transform.position.y, point.z));
	}
}
