/*
 * Holds the player's base attack, 20 unless set, which AttackToBossState multiplies.
 */
using UnityEngine;

public class PlayerParamController : MonoBehaviour {

	public int _attack = 20;

	public int GetAttack()
	{
		return _attack;
	}
}
