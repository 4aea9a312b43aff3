using UnityEngine;

/// <summary>
/// Runs an effect for a given number of seconds: its particle systems emit for that long and then
/// stop, letting what was emitted fade out.
/// </summary>
public class EffectTimeScale : MonoBehaviour
{
    private float mTimeLeft = -1f;

    public void Play(float seconds)
    {
        mTimeLeft = seconds;
        ParticleSystem[] systems = GetComponentsInChildren<ParticleSystem>(true);
        for (int i = 0; i < systems.Length; i++)
        {
            systems[i].enableEmission = true;
            systems[i].Play(true);
        }
    }

    void Update()
    {
        if (mTimeLeft < 0f)
            return;
        mTimeLeft -= Time.deltaTime;
        if (mTimeLeft < 0f)
        {
            ParticleSystem[] systems = GetComponentsInChildren<ParticleSystem>(true);
            for (int i = 0; i < systems.Length; i++)
            {
                systems[i].enableEmission = false;
            }
        }
    }
}
