/*
 * The play screen's texts: the boss stage's turns left and attack-up values, the chest earned,
 * gold and time-trial gems, and the minimap.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayUIController : MonoBehaviour {

	public static PlayUIController _sharedInstance = null;

	public Text _bossLeftTurnText = null;
	public Text _attackUpText = null;
	public Text _chestText = null;
	public Text _goldText = null;
	public Text[] _timeTrialGemText = null;
	public GameObject _minimap = null;

	void Awake()
	{
		_sharedInstance = this;
	}

	// A stage has six turns.
	public void SetBossLeftTurnUI(int turn)
	{
		_bossLeftTurnText.text = (6 - turn).ToString();
	}

	public void SetOnOffBossLeftTurnUI(bool isOn)
	{
		_bossLeftTurnText.gameObject.SetActive(isOn);
	}

	public void SetOnOffAttackUpUI(bool isOn, int before, int after)
	{
		_attackUpText.gameObject.SetActive(isOn);
		_attackUpText.text = before + " > " + after;
	}

	public void PlayGetChestUI(TargetTileController.ChestType type)
	{
		_chestText.text = type.ToString();
	}

	public void SetOnOffMinimap(bool isOn)
	{
		_minimap.SetActive(isOn);
	}

	public void SetTimeTrialGemUI(int index, int count)
	{
		_timeTrialGemText[index].text = count.ToString();
	}

	public void AddGold(int total)
	{
		_goldText.text = total.ToString();
	}
}
