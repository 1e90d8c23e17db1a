/*
 * Pulses the shared material's _EmissionPower between 0 and 1 as a cosine with a period of about
 * 2.09 s (2π/3); every renderer sharing that material pulses with it.
 */
using UnityEngine;

public class ObeliskLightEffectController : MonoBehaviour {

    private Material _sharedMaterial;
    private float _currTime;

    // Use this for initialization
    void Awake() {
        _sharedMaterial = GetComponent<Renderer>().sharedMaterial;
    }

    // Update is called once per frame
    void Update() {
        _currTime += Time.deltaTime * 3;
        float powerValue = (1 + Mathf.Cos(_currTime)) * 0.5f;

        _sharedMaterial.SetFloat("_EmissionPower", powerValue);
    }
}
