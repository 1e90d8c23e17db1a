using UnityEngine;

public class TargetTileController : MonoBehaviour {

	public enum ChestType { Large, Great }

	// What stands on the tile; on the boss portal tile, the portal with its ThemeChangePortal child.
	public GameObject _monsterObj = null;
}
