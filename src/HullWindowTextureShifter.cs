/*
 * Animates a window material. The texture offset scrolls at speeds that drift randomly inside
 * clamped bounds, and the emission colour pulses along the sine of a randomly wandering phase. The
 * small flag scales the starting speeds and the bounds by a tenth. The data pack struct only holds
 * a clip length and a strength multiplier.
 */
using UnityEngine;

public struct WaveformTriggerDataPack
{
    public float clipLength;
    public float initialStrengthMultiplier;

    public WaveformTriggerDataPack(float length, float multiplier)
    {
        clipLength = length;
        initialStrengthMultiplier = multiplier;
    }
}

public class HullWindowTextureShifter : MonoBehaviour
{
    Color baseColor;
    public float speedX;
    public float speedY;

    float small_fac = 0.1f;

    float min = -2.0f;
    float max = 2.0f;

    public float phase = 0.0f;

    public bool small = false;

    void Start()
    {
        baseColor = new Color(0.4f, 1.0f, 1.0f,0.9f);
        speedX = Random.Range(0.07f, 0.09f);
        speedY = Random.Range(0.07f, 0.09f);
        if(small)
        {
            speedX *= small_fac;
            speedY *= small_fac;
            min *= small_fac;
            max *= small_fac;
        }
        phase = Random.Range(0.0f,Mathf.PI);
    }


    private void Update()
    {
        Renderer r = GetComponent<Renderer>();

        // Writing through sharedMaterial moves the offset for every renderer that uses this
        // material. The emission write below goes through material, which gives this renderer its
        // own instance.
        Vector2 offs = r.sharedMaterial.mainTextureOffset;
        offs.x = offs.x + speedX * Time.deltaTime ;
        offs.y = offs.y + speedY * Time.deltaTime ;

        speedX += Random.Range(-0.004f, 0.004f);
        speedY += Random.Range(-0.004f, 0.004f);
        speedX = Mathf.Clamp(speedX, min, max);
        speedY = Mathf.Clamp(speedY, min, max);
        r.sharedMaterial.mainTextureOffset = offs;

        phase += Time.deltaTime * Random.Range(-1.0f, 1.0f);


        // The sine keeps the factor between 0.2 and 2.2, so after the multiply by 4 it runs from
        // 0.8 to 8.8 before the gamma conversion.
        float emissiveFactor = Mathf.Sin(phase) + 1.2f;
        emissiveFactor *= 4.0f;

        Color emission = baseColor * Mathf.LinearToGammaSpace(emissiveFactor);
        r.material.SetColor("_EmissionColor", emission);
    }



}
