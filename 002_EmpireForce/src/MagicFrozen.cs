/*
 * A frost spell that fades in its GEff overlay and then freezes buildings in range. In stage 0,
 * each logic tick raises the shared _t timer and writes it into the overlay's alpha. Once alpha
 * passes 0.4, the spell plays the freeze sound and sends an ice-state message to every building
 * within the range. It also starts a FrozenEffect on each of those buildings, then moves to stage
 * 1, which runs _DelayDestroy.
 */
using UnityEngine;

public class MagicFrozen : EmpireForce.Magic
{
    public AudioClip m_Loop;
    public AudioClip m_Freeze;
    public Texture m_TexFrozen;
    static int _HASH_ALPHA;
    Material _matGEff;

    protected override EFObjectID Id { get { return EFObjectID.TMID_Ice; } }

	internal override void Init()
	{
        base.Init();

        // Zero marks the property ID as not yet looked up, and the static field keeps the result
        // for later spells.
        if (_HASH_ALPHA == 0)
        {
            _HASH_ALPHA = Shader.PropertyToID("_Alpha");
        }

        // Renderer.material returns a per-renderer copy, so the fade only touches this spell's
        // overlay.
        _matGEff = transform.Find("GEff").GetComponent<Renderer>().material;
        _matGEff.SetFloat(_HASH_ALPHA, 0f);

        XCMusicManager.PlaySE(Audio, m_Loop, false);
    }//Init

    void _WaitAndFreeze()
    {
        // At 0.2 per second, a timer starting from 0 reaches 0.4 after about 2 seconds.
        float alpha = (_t += 0.2f * Time.deltaTime);
        _matGEff.SetFloat(_HASH_ALPHA, alpha);

        if (alpha < 0.4f) return;

        _matGEff.SetFloat(_HASH_ALPHA, 1f);
        XCMusicManager.PlaySE(Audio, m_Freeze, true);

        XCSceneManager sceneMgr = EFCamera.instance.activeSceneManager;
        MessageRouter router = MessageRouter.instance;

        // effectValue is the freeze length, used for the ice message, for the visual effect and
        // for the wait that follows.
        float duration = (float)_upgData.effectValue;
        foreach (EFObject obj in sceneMgr.GetAreaAttackTargetList(null, transform.position, _preData.range))
        {
            EFBuilding building = obj as EFBuilding;
            // Non-building targets in range are ignored.
            if (building == null) continue;

            router.SendSetStateIceMessage(obj.uID, 0, duration, 0f);
            building.FrozenEffect(duration, m_TexFrozen);
        }

        _t = duration;
        ++_st;
    }//_WaitAndFreeze

    public override void UpdateLogic()
    {
        switch (_st)
        {
            case 0:
                _WaitAndFreeze();
                break;

            case 1:
                _DelayDestroy();
                break;
        }
    }//UpdateLogic
}//MagicFrozen
