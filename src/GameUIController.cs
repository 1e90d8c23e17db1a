using UnityEngine;
using UnityEngine.UI;

public class GameUIController : MonoBehaviour {

	public static GameUIController _sharedInstance = null;

	public Camera _uiCamera = null;
	// Covers the whole screen: clear shows the scene, black hides it.
	public Image _screenCover = null;

	void Awake()
	{
		_sharedInstance = this;
	}

	public void ScreenFadeInOut(bool isFadeIn)
	{
		_screenCover.color = isFadeIn ? Color.clear : Color.black;
	}
}
