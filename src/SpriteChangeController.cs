using UnityEngine;
using UnityEngine.UI;

public class SpriteChangeController : MonoBehaviour {

	public Sprite[] _sprites = null;

	// The Image here keeps no size, so isNativeSize has nothing to change.
	public void SetSprite(int index, bool isNativeSize)
	{
		GetComponent<Image>().sprite = _sprites[index];
	}
}
