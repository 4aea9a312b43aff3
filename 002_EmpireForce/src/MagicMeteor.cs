/*
 * A meteor spell that drops its child object M from local (5,20,5) to the spell's origin over one
 * second. Horizontal position falls linearly while height falls quadratically, so the meteor
 * speeds up as it descends. On landing it hides M and plays the explosion sound. It then sends an
 * attack message to every object in range and moves to the _DelayDestroy stage.
 */
using UnityEngine;

public class MagicMeteor : EmpireForce.Magic
{
    public AudioClip m_Meteor;
    public AudioClip m_Explosion;
    Transform _tsfMeteor;

    protected override EFObjectID Id { get { return EFObjectID.TMID_Metro; } }

	internal override void Init()
	{
        base.Init();

        _tsfMeteor = transform.Find("M");
        _tsfMeteor.gameObject.SetActive(true);
        XCMusicManager.PlaySE(Audio, m_Meteor, true);

        _tsfMeteor.localPosition = new Vector3(5, 20, 5);
    }//Init

    void _DropAndDamage()
    {
        float t = (_t += Time.deltaTime);
        // At t=0.5, the meteor is at x=z=2.5 and y=20-5=15. At t=1 it reaches (0,0,0).
        float x = 5f + (-5f) * t, y = 20f + (-20f * t * t);
        _tsfMeteor.localPosition = new Vector3(x, y, x);

        if (t < 1f) return;

        _tsfMeteor.gameObject.SetActive(false);

        CWorseFloat damage = _upgData.effectValue;

        XCSceneManager sceneMgr = EFCamera.instance.activeSceneManager;
        MessageRouter router = MessageRouter.instance;

        XCMusicManager.PlaySE(Audio, m_Explosion, true);
        // Unlike the frost spell, every target returned takes damage, not only buildings.
        foreach (EFObject obj in sceneMgr.GetAreaAttackTargetList(null, transform.position, _preData.range))
        {
            // The damage is converted to float and then truncated to an int, so 37.9 is sent as
            // 37.
            router.SendAttackMessage((int)(float)damage, obj.uID, 0, false, obj.objectID, 0, 0, 0f, false);
        }

        // The timer is reset to 4 for the _DelayDestroy stage that follows.
        _t = 4f;
        ++_st;
    }//_DropAndDamage

    public override void UpdateLogic()
    {
        switch (_st)
        {
            case 0:
                _DropAndDamage();
                break;

            case 1:
                _DelayDestroy();
                break;
        }
    }//UpdateLogic
}
