/*
 * Plays a gem-pickup effect in UI space: pooled Image objects are launched on random upward arcs,
 * then each is pulled to a target transform, plays a sound and refreshes the time-trial gem
 * display. Awake must run first to build the pool. CreateGem takes hidden images from the pool,
 * ArcActionCoroutine moves them, and TweenUICoroutine finishes them and hides them, which returns
 * them to the pool. The gem count shown is only read from GameManager; nothing here changes it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GetGemActionController : MonoBehaviour {

    private Image[] _gemImage;

	// Use this for initialization
	void Awake () {

        //make gem pool
        _gemImage = new Image[12];
        // Slot 0 is the existing child image and the other eleven are copies of it; a disabled
        // Image marks a free slot.
        _gemImage[0] = transform.Find("GemImage").GetComponent<Image>();

        for (int i = 0; i < _gemImage.Length; i++) {
            if (i > 0) {
                GameObject obj = Instantiate(_gemImage[0].gameObject);
                _gemImage[i] = obj.GetComponent<Image>();
                _gemImage[i].transform.SetParent(transform);

                _gemImage[i].rectTransform.anchoredPosition = Vector2.zero;
                _gemImage[i].rectTransform.localScale = Vector3.one;
                _gemImage[i].enabled = false;
            }
        }
	}

    public void CreateGem(int gemIndex, int count, Transform targetTransform) {
        int currCreatendCount = 0;

        // Only free slots are used, so when fewer than count are free, fewer gems appear. Launch
        // speed is 600–1400 and the angle is an integer from 80 to 99 degrees, so the arcs go
        // nearly straight up.
        for (int i = 0; i < _gemImage.Length; i++) {
            if(_gemImage[i].enabled == false) {
                _gemImage[i].enabled = true;
                _gemImage[i].GetComponent<SpriteChangeController>().SetSprite(gemIndex, false);
                _gemImage[i].rectTransform.anchoredPosition = Vector2.zero;
                StartCoroutine(ArcActionCoroutine(gemIndex, _gemImage[i], 0.5f + Random.value * 0.5f, 600f + Random.Range(0f, 800f), 80 + Random.Range(0, 20), targetTransform));

                currCreatendCount++;
                if (currCreatendCount == count)
                    break;
            }
        }
    }

    IEnumerator ArcActionCoroutine(int gemIndex, Image effectObj, float lifeTime, float startVelocity, float angle, Transform targetTransform) {
        float duration = 0;
        while (lifeTime > duration) {
            float posX = startVelocity * Mathf.Cos(angle * Mathf.Deg2Rad) * (duration);
            // Projectile motion with a gravity of 1000 units/s²: at speed 1000 and 90°, y after
            // 0.5 s is 500 − 250 = 250.
            float posY = startVelocity * Mathf.Sin(angle * Mathf.Deg2Rad) * (duration) - 1000 * (duration) * (duration);
            effectObj.rectTransform.anchoredPosition = new Vector3(posX, posY, 0);
            duration += Time.deltaTime;
            yield return null;
        }

        StartCoroutine(TweenUICoroutine(gemIndex, effectObj, targetTransform));
    }

    IEnumerator TweenUICoroutine(int gemIndex, Image tweenImage, Transform targetTransform) {
        float duration = 0;
        while (duration < 0.4f) {
            // duration * 2.5 runs from 0 to 1 over 0.4 s; because start is the current position,
            // each frame closes value² of the remaining gap.
            tweenImage.transform.position = easeInQuad(tweenImage.transform.position, targetTransform.position, duration * 2.5f);
            duration += Time.deltaTime;
            yield return null;
        }

        AudioManager.GetSharedInstance().PlayAudioSource("GemGet");
        tweenImage.enabled = false;
        PlayUIController._sharedInstance.SetTimeTrialGemUI(gemIndex, GameManager._sharedIntance._timeTrialGemCount[gemIndex]);
    }

    public Vector3 easeInQuad(Vector3 start, Vector3 end, float value) {
        end -= start;
        return end * value * value + start;
    }
}
