/*
 * Temporarily reskins a building by swapping every renderer beneath it to a material built on an
 * additive shader, which layers a tiled texture over the renderer's original main texture. Begin
 * saves the original shared materials and sets the countdown. Update spends the countdown and then
 * destroys the component, and that destruction runs OnDisable, which puts the saved materials
 * back.
 */
using UnityEngine;

public class FrozenEffect : MonoBehaviour
{
    float _dur;
    Renderer[] _rs;
    Material[] _ms;
    /// <summary>
    /// Shared by every instance, so Shader.Find runs at most once rather than once per building.
    /// </summary>
    static Shader _sdFrozen;

    void Update()
    {
        if ((_dur -= Time.deltaTime) <= 0f) Destroy(this);
    }//Update

    void OnDisable()
    {
        Renderer[] rs = _rs;
        Material[] ms = _ms;

        for (int i = 0; i < rs.Length; ++i)
        {
            rs[i].sharedMaterial = ms[i];
        }
    }//OnDisable

    internal void Begin(float duration, Transform buildingRoot, Texture texAdd)
    {
        _dur = duration;

        // A second call only refreshes the duration, because saving again would record the effect
        // materials as the originals.
        if (_rs != null) return;//EF였다가 다시 활성화되는 경우 막기 위해

        Renderer[] rs = _rs = buildingRoot.GetComponentsInChildren<Renderer>();
        Material[] ms = _ms = new Material[rs.Length];
        Shader sd = _sdFrozen;
        if (sd == null)
        {
            _sdFrozen = sd = Shader.Find("WOE/BuildingAdditive");
        }

        for (int i = 0; i < rs.Length; ++i)
        {
            Renderer r = rs[i];
            Material m = ms[i] = r.sharedMaterial;

            Material eff = new Material(sd);
            eff.SetTexture("_AddTex", texAdd);
            // The added texture repeats 20 times across each UV axis.
            eff.SetTextureScale("_AddTex", new Vector2(20, 20));
            eff.mainTexture = m.mainTexture;
            r.sharedMaterial = eff;
        }
    }//Begin
}
