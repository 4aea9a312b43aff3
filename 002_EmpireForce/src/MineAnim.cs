/*
 * Extends storage animation with a working sprite. SetWork shows the idle base state and the
 * storage level and plays the work animation, and SetIdle stops it. Destroy and upgrade states
 * hide it before the base handling runs.
 */
using UnityEngine;

public class MineAnim : StorageAnim
{
    public tk2dAnimatedSprite WorkObject;

    public void SetWork()
    {
        // Calls the base SetIdle rather than this class's override, so the work sprite is not
        // stopped.
        base.SetIdle();
        
        if (StorageNumObject != null)
        {
            (StorageNumObject as tk2dAnimatedSprite).SetFrame(StorageLevel);
        }

        if(WorkObject != null)
        {
            WorkObject.Play();
        }
    }

    public override void SetIdle()
    {
        base.SetIdle();

        if (WorkObject != null)
        {
            WorkObject.Stop();
        }
    }

    public override void SetDestory()
    {
        if (WorkObject != null)
        {
            WorkObject.gameObject.SetActive(false);
        }

        base.SetDestory();
    }

    public override void SetInUpdate()
    {
        if (WorkObject != null)
        {
            WorkObject.gameObject.SetActive(false);
        }

        base.SetInUpdate();
    }
}
