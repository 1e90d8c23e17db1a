/*
 * Plays a coin-pickup effect in world space and credits gold: pooled coin objects spin along
 * random arcs, then fly to a point just above a UI target. Each arrival adds its value to
 * GameManager's gold count and reports the new total to PlayUIController. CreateCoin starts the
 * arcs, and ArcActionCoroutine hands each coin to TweenUICoroutine, which deactivates it to return
 * it to the pool. The target is a single shared field, so a later CreateCoin call redirects coins
 * still in flight.
 */
using UnityEngine;
using System.Collections;

public class GetGoldActionController : MonoBehaviour {

    private int _value;

    private Transform _targetTransform;

    private GameObject[] _coinObj;

    void Awake() {

        //Make Coin Pool
        _coinObj = new GameObject[40];
        _coinObj[0] = transform.Find("Coin").gameObject;

        for(int i=0; i<_coinObj.Length; i++) {
            if(i > 0) {
                _coinObj[i] = Instantiate(_coinObj[0]);
                _coinObj[i].transform.parent = transform;
                _coinObj[i].transform.localPosition = Vector3.zero;
                _coinObj[i].transform.localRotation = Random.rotation;
                _coinObj[i].transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                _coinObj[i].SetActive(false);
            }
        }
    }

    public void CreateCoin(int count, Transform targetTransform) {
        _targetTransform = targetTransform;
        int countToGo;

        // At most 40 coins are shown, and the last one carries the surplus: for count 100 there
        // are 40 coins, the last worth 100 − 40 + 1 = 61, so 39 + 61 = 100 gold in total.
        if (count > _coinObj.Length) {
            countToGo = _coinObj.Length;
        }
        else {
            countToGo = count;
        }

        // Slots are taken from the start of the pool whether or not they are already active.
        for (int i = 0; i < countToGo; i++) {
            _coinObj[i].SetActive(true);
            _coinObj[i].transform.localPosition = Vector3.zero;
            _coinObj[i].transform.localRotation = Random.rotation;

            if (count > _coinObj.Length && i == countToGo - 1) {
                StartCoroutine(ArcActionCoroutine(_coinObj[i], 0.5f + Random.value * 0.5f, 5f + Random.Range(0f, 10f), 80 + Random.Range(0, 20), count - countToGo + 1));
            }
            else {
                StartCoroutine(ArcActionCoroutine(_coinObj[i], 0.5f + Random.value * 0.5f, 5f + Random.Range(0f, 10f), 80 + Random.Range(0, 20), 1));
            }
        }
    }

    IEnumerator ArcActionCoroutine(GameObject effectObj, float lifeTime, float startVelocity, float angle, int value) {
        float duration = 0;
        while (lifeTime > duration) {
            // The coin spins at six times its launch angle in degrees per second, which gives
            // 480–594°/s.
            effectObj.transform.Rotate(0, 0, angle * 6 * Time.deltaTime, Space.Self);
            float posX = startVelocity * Mathf.Cos(angle * Mathf.Deg2Rad) * (duration);
            float posY = startVelocity * Mathf.Sin(angle * Mathf.Deg2Rad) * (duration) - 10 * (duration) * (duration);
            effectObj.transform.localPosition = new Vector3(posX, posY, 0);
            duration += Time.deltaTime;
            yield return null;
        }

        StartCoroutine(TweenUICoroutine(effectObj, value));
    }

    IEnumerator TweenUICoroutine(GameObject tweenObj, int value) {
        float duration = 0;
        while (duration < 0.4f) {
            // This is recomputed every frame. The target's screen point under the UI camera, moved
            // 50 pixels up, becomes a world point 10 units in front of the main camera, so the
            // coin keeps following it if either camera moves.
            Vector2 screenPoint = GameUIController._sharedInstance._uiCamera.WorldToScreenPoint(_targetTransform.position);
            Vector3 targetPos = CameraController._sharedInstance.GetComponent<Camera>().ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y + 50, 10));
            tweenObj.transform.position = easeInQuad(tweenObj.transform.position, targetPos, duration * 2.5f);
            duration += Time.deltaTime;
            yield return null;
        }

        GameManager._sharedIntance._goldCount += value;
        PlayUIController._sharedInstance.AddGold(GameManager._sharedIntance._goldCount);
        tweenObj.gameObject.SetActive(false);
    }

    public Vector3 easeInQuad(Vector3 start, Vector3 end, float value) {
        end -= start;
        return end * value * value + start;
    }
}
