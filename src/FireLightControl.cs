/*
 * Makes a light flicker by sampling Perlin noise over time and mapping it between a minimum and a
 * maximum intensity.
 */
using UnityEngine;

public class FireLightControl : MonoBehaviour
{
    [Range(0f, 8f)]
    public float minIntensity = 1.5f;
    [Range(0f, 8f)]
    public float maxIntensity = 2.5f;

    Light fireLight;
    float randomValue; //这个数值纯粹是为了让两个火焰灯产生的噪声值不同

    void Start()
    {
        // Needs a Light on the same GameObject, and Update relies on Start having cached it.
        fireLight = GetComponent<Light>();
        // Each light gets its own noise row, so several fires flicker out of step.
        randomValue = Random.Range(0f, 65000f);
    }

    void Update()
    {
        //利用噪声值产生随机数
        float noise = Mathf.PerlinNoise(randomValue, Time.time);
        //噪声值在0～1之间，就会产生强度在minIntensity～maxIntensity之间的随机数
        fireLight.intensity = Mathf.Lerp(minIntensity, maxIntensity, noise);
    }
}
