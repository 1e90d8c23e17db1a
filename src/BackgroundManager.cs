/*
 * Only holds the theme enum that GameManager stores and passes to the boss stage.
 */
using UnityEngine;

public class BackgroundManager : MonoBehaviour {

	public enum BackgroundTheme { Forest, InstantDungeonLava }
}
