/*
 * Drives this object's light intensity between minIntensity and maxIntensity with Perlin noise
 * over time, using a random row offset chosen by Main.
 */
using UnityEngine;
using Boo.Lang.Runtime;

[System.Serializable]
public class lightflicker : MonoBehaviour
{
    public float minIntensity = 0.25f;
    public float maxIntensity = 0.5f;
    private float random;
    public virtual void Update()
    {
        var noise = (float)(Mathf.PerlinNoise(this.random, Time.time));
        this.light.intensity = Mathf.Lerp(this.minIntensity, this.maxIntensity, noise);
    }

    public virtual void Main()
    {
        this.random = Random.Range((float)0, 65535f);
    }
}
