/*
 * The main camera in the boss stage: an angle for the boss entrance, one behind the player while
 * it waits for input, one for the battle, and a shake.
 */
using UnityEngine;
using System.Collections;

public class CameraController : MonoBehaviour {

	public static CameraController _sharedInstance = null;

	void Awake()
	{
		_sharedInstance = this;
	}

	public void SetBossEntranceAngle(Transform target)
	{
		LookFrom(target.position + new Vector3(0.0f, 4.0f, -14.0f), target);
	}

	public void SetBossStageWaitInputAngle(Transform target)
	{
		Transform player = PlayerController._sharedInstance.transform;
		LookFrom(player.position - player.forward * 6.0f + new Vector3(0.0f, 4.0f, 0.0f), target);
	}

	public void SetBossStageBattleAngle(Transform target)
	{
		LookFrom(target.position + new Vector3(8.0f, 5.0f, -10.0f), target);
	}

	void LookFrom(Vector3 position, Transform target)
	{
		transform.position = position;
		transform.LookAt(target.position);
	}

	// Shakes by up to power on each axis for that many seconds, then rests where it was.
	public void CameraShakeOn(Vector3 power, float seconds)
	{
		StartCoroutine(CameraShakeCoroutine(power, seconds));
	}

	IEnumerator CameraShakeCoroutine(Vector3 power, float seconds)
	{
		Vector3 restPosition = transform.position;
		for (float time = 0.0f; time < seconds; time += Time.deltaTime)
		{
			transform.position = restPosition + new Vector3(Random.Range(-power.x, power.x), Random.Range(-power.y, power.y), Random.Range(-power.z, power.z));
			yield return null;
		}
		transform.position = restPosition;
	}
}
