using UnityEngine;

/// <summary>
/// Sends a fan of skill balls from a hero: count copies of ballPrefab leave the hero's position,
/// centred on its facing, spreadAngle degrees apart, each stepped by the scene as a logic object.
/// </summary>
public class EffectNWayMaker : MonoBehaviour
{
    public SkillUpdater ballPrefab;
    public float spreadAngle = 15f;

    public void CreateWayMotion(Hero hero, EFSkill skill, Vector3 eulerAngles, int count)
    {
        if (ballPrefab == null || count <= 0)
        {
            return;
        }

        float first = -spreadAngle * (count - 1) * 0.5f;
        for (int i = 0; i < count; i++)
        {
            Vector3 euler = eulerAngles;
            euler.y += first + spreadAngle * i;
            SkillUpdater ball = Instantiate(ballPrefab, hero.transform.position, Quaternion.Euler(euler)) as SkillUpdater;
            ball.gameObject.SetActive(true);
            ball.Init(hero, skill);
            EFCamera.instance.activeSceneManager.AddLogicObject(ball);
        }
    }
}
