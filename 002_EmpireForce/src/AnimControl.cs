/*
 * Drives a unit's facing and action animation, either as a tk2d sprite with 8 or 16 directional
 * clips or, when Control3D is set, as a 3D Animator. ActionChange loads the clip table for the
 * action type and upgrade level. DirectChange then turns a direction vector into a 0–360 yaw and
 * picks the sector's clip, flip and attack-point rotation. UpdateLogic must be called every frame:
 * it runs the Pre/Post timer of attack and special-attack cycles, fires the action and complete
 * delegates, and steps the random idle turning. Clip ids are cached in a static dictionary shared
 * by all instances, while the clock arrays hold the last table this instance loaded.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimControl : MonoBehaviour
{
    /// <summary>
    /// Selects the path in every method: false drives the tk2d sprite found in Awake, true drives
    /// the child Animator and rotates the whole object.
    /// </summary>
    public bool Control3D = false;
    /// <summary>
    /// Rotated about OrgPoint by RotateAttackPoint so it follows the sprite's facing; when null,
    /// rotation is skipped.
    /// </summary>
    public Transform AttackPoint;
    public Transform OrgPoint;
    /// <summary>
    /// RandomRound makes UpdateLogic turn the idle sprite around the clock and stops attack clips
    /// from returning to idle on completion; Awake resets it to Normal in 2D mode.
    /// </summary>
    public AnimationControlType animControlType;
    /// <summary>
    /// Seconds between single turning steps of a random idle run.
    /// </summary>
    public float RandomIdleTime;
    /// <summary>
    /// Indexed by UpgradeLevel; each entry holds the base clip name for each action type.
    /// </summary>
    public AnimationStat[] animStatus;
    /// <summary>
    /// Last clip id passed to PlayAnimation; the 2D attack cycle replays it to restart the attack.
    /// </summary>
    public int CurrentActClipId;

    /// <summary>
    /// Seconds from the start of an attack cycle until the action delegate fires.
    /// </summary>
    public float AttackDelayTime;
    /// <summary>
    /// Measured from the same cycle start as AttackDelayTime, so it is the full length of one
    /// cycle, not the time after the action.
    /// </summary>
    public float AttackActionCompleteTime;

    /// <summary>
    /// Special-attack counterparts of the two times above, used only while ActType is SAttack.
    /// </summary>
    public float AttackSDelayTime;
    public float AttackSCompleteTime;

    public AttackAnim attackAnim;

    /// <summary>
    /// When false, 8-direction loading looks up the bare base clip name and uses it for every
    /// facing.
    /// </summary>
    public bool NeedAddDirect = true;


    /// <summary>
    /// Chooses the 16-sector tables and clips instead of the 8-sector ones; read in Awake and on
    /// every direction or action change.
    /// </summary>
    public bool IsDirect16 = false;
    /// <summary>
    /// Zero-based index into animStatus; LevelChange stores level minus 1.
    /// </summary>
    int UpgradeLevel = 0;

    /// <summary>
    /// Last direction given to DirectChange; ActionChange and PlayIdleAnim reuse it to keep the
    /// facing when the clip set changes.
    /// </summary>
    public Vector3 Direct;
    public AnimationType ActType = AnimationType.Idle;

    /// <summary>
    /// Set by each clip-table load, true for Attack and StandBy and false for Idle and Walk;
    /// PlayAnimation turns it into Once or Loop wrap mode.
    /// </summary>
    private bool NeedOnceForCompleteEvent = false;

    private tk2dAnimatedSprite animSprite;
    /// <summary>
    /// Clip table for the current action, refreshed by ActionChange; only one of Act and Act16 is
    /// used, according to IsDirect16.
    /// </summary>
    AnimationDirectClipIds Act = null;
    AnimationDirectClipIds16 Act16 = null;

    public delegate void AttackActionDelegate();
    /// <summary>
    /// Fired once per attack cycle when the delay has passed.
    /// </summary>
    public AttackActionDelegate attackActionDelegate;

    public delegate void AttackCompleteDelegate();
    /// <summary>
    /// Fired at the end of each attack cycle, after the 2D clip is replayed or the 3D attack
    /// variant is switched.
    /// </summary>
    public AttackCompleteDelegate attackCompleteDelegate;

    public delegate void S_AttackActionDelegate();
    /// <summary>
    /// Fired when the special-attack delay passes.
    /// </summary>
    public S_AttackActionDelegate s_attackActionDelegate;

    public delegate void S_AttackAllCompleteDelegate();
    /// <summary>
    /// Fired when the special-attack cycle ends.
    /// </summary>
    public S_AttackAllCompleteDelegate s_attackAllCompleteDelegate;

    // 动作缓存
    class AnimationDirectClipIds
    {
        /// <summary>
        /// Clip ids for the five drawn facings; the other three 8-sector facings reuse mRightUp,
        /// mRight and mRightDown mirrored.
        /// </summary>
        public int mUp;
        public int mRightUp;
        public int mRight;
        public int mRightDown;
        public int mDown;
    }

    /// <summary>
    /// Adds two in-between facings on each side of right, so the 16-slot clock draws nine distinct
    /// clips and mirrors seven.
    /// </summary>
    class AnimationDirectClipIds16 : AnimationDirectClipIds
    {
        public int mRightUp2;
        public int mRightUp3;
        public int mRightDown2;
        public int mRightDown3;
    }

    /// <summary>
    /// Static and keyed by base clip name, so ids looked up on the first instance's sprite are
    /// reused by every instance that asks for that name, for 8- and 16-direction tables alike.
    /// </summary>
    static Dictionary<string, AnimationDirectClipIds> sDictAnimationClipIdCache = new Dictionary<string, AnimationDirectClipIds>();

    // 位置动画缓存
    int[] actClockIds = new int[16];
    /// <summary>
    /// Clock angle of each slot, paired with actClockIds; 8-direction units use slots 0–7 in
    /// 45-degree steps from 315, 16-direction units use all 16 in 22.5-degree steps, and values
    /// past 360 are left unwrapped.
    /// </summary>
    float[] actClockAngle = new float[16];

    /// <summary>
    /// Current slot of the random idle turning; it is not reset when the tables are reloaded.
    /// </summary>
    int actClockIndex = 0;
    /// <summary>
    /// Steps taken in the current idle run, kept modulo moveFrame; zero marks the start of a new
    /// run.
    /// </summary>
    int actAnimFrameCount = 0;
    /// <summary>
    /// Number of steps in one idle run, redrawn after each pause.
    /// </summary>
    int moveFrame;

    /// <summary>
    /// Pause after an idle run; the first is 2 seconds and later ones are redrawn.
    /// </summary>
    float waitTime = 2F;
    /// <summary>
    /// Shared by the step timer and the pause timer, and reset at each switch between them.
    /// </summary>
    float waitElapsed = 0F;

    bool clockwise = false;
    bool inWait = false;

    /// <summary>
    /// Frames per second forced on every clip that PlayAnimation starts.
    /// </summary>
    public static readonly int frameRate = 8;

    /// <summary>
    /// Selects the RandomManager stream for this unit's idle choices; it is written only through
    /// uID.
    /// </summary>
    int mUID;

    // 动作相关
    ActionState mActionState = ActionState.Pre;
    /// <summary>
    /// Seconds since the current attack cycle began; both phase thresholds are compared against it.
    /// </summary>
    float mTimer = 0.0f;
    /// <summary>
    /// Count of completed 3D attacks; its parity picks the Animator attack variant.
    /// </summary>
    int attackCount = 0;

    // for 3d
    Animator animControl;
    /// <summary>
    /// Sprite name passed to the hit effect by AttackWeaponEffect.
    /// </summary>
    string mWeaponItemSprite = string.Empty;

    /// <summary>
    /// Loads the 8-direction clip ids for an action at an upgrade level and fills the 8-slot clock;
    /// an out-of-range level falls back to entry 0, so level 5 with three entries plays level 0
    /// clips.
    /// </summary>
    AnimationDirectClipIds GetClipIds(AnimationType aniType, int level)
    {
        if(level >= animStatus.Length || level < 0)
        {
            level = 0;
        }

        // Types without a case here, such as SAttack, leave the name empty and the completion flag
        // unchanged.
        string trimStr = string.Empty;
        switch (aniType)
        {
            case AnimationType.Idle:
                trimStr = animStatus[level].Idle;
                NeedOnceForCompleteEvent = false;
                break;
            case AnimationType.Walk:
                trimStr = animStatus[level].Walk;
                NeedOnceForCompleteEvent = false;
                break;
            case AnimationType.Attack:
                trimStr = animStatus[level].Attack1;
                NeedOnceForCompleteEvent = true;
                break;
            case AnimationType.StandBy:
                trimStr = animStatus[level].StandBy;
                NeedOnceForCompleteEvent = true;
                break;
        }

        AnimationDirectClipIds stat;

        // add cache
        if(!sDictAnimationClipIdCache.TryGetValue(trimStr, out stat))
        {
            // On the first request for a name, the ids are looked up on this sprite and stored for
            // all instances.
            stat = new AnimationDirectClipIds();

            // Directional clips are the base name plus a suffix; StandBy, or NeedAddDirect set to
            // false, uses the bare name for all five facings.
            if (NeedAddDirect && aniType != AnimationType.StandBy)
            {
                stat.mUp = animSprite.GetClipIdByName(trimStr + "U");
                stat.mRightUp = animSprite.GetClipIdByName(trimStr + "RU");
                stat.mRightDown = animSprite.GetClipIdByName(trimStr + "RD");
                stat.mRight = animSprite.GetClipIdByName(trimStr + "R");
                stat.mDown = animSprite.GetClipIdByName(trimStr + "D");
            }
            else
            {
                stat.mUp = animSprite.GetClipIdByName(trimStr);
                stat.mRightUp = stat.mUp;
                stat.mRightDown = stat.mUp;
                stat.mRight = stat.mUp;
                stat.mDown = stat.mUp;
            }

            sDictAnimationClipIdCache.Add(trimStr, stat);
        }

        // Slots 0–4 run from up through to down; slots 5–7 repeat the right-side clips in reverse
        // for the left side, which the callers mirror.
        actClockIds[0] = stat.mUp;
        actClockIds[1] = stat.mRightUp;
        actClockIds[2] = stat.mRight;
        actClockIds[3] = stat.mRightDown;
        actClockIds[4] = stat.mDown;
        actClockIds[5] = stat.mRightDown;
        actClockIds[6] = stat.mRight;
        actClockIds[7] = stat.mRightUp;

        for (int i = 0; i < 8; i++)
        {
            // Slot i sits at 315 + 45i degrees; for example slot 2 (mRight) sits at 405, the same
            // yaw as 45, which is the sector CalcDirect8 gives mRight.
            actClockAngle[i] = 315 + i * 45;
        }

        return stat;
    }

    /// <summary>
    /// 16-direction version of GetClipIds, with the same level fallback, flag setting and caching,
    /// and nine lookups using numbered suffixes.
    /// </summary>
    AnimationDirectClipIds16 GetClipIds16(AnimationType aniType, int level)
    {
        if (level >= animStatus.Length || level < 0)
        {
            level = 0;
        }

        string trimStr = string.Empty;
        switch (aniType)
        {
            case AnimationType.Idle:
                trimStr = animStatus[level].Idle;
                NeedOnceForCompleteEvent = false;
                break;
            case AnimationType.Walk:
                trimStr = animStatus[level].Walk;
                NeedOnceForCompleteEvent = false;
                break;
            case AnimationType.Attack:
                trimStr = animStatus[level].Attack1;
                NeedOnceForCompleteEvent = true;
                break;
            case AnimationType.StandBy:
                trimStr = animStatus[level].StandBy;
                NeedOnceForCompleteEvent = true;
                break;
        }

        AnimationDirectClipIds stat;

        AnimationDirectClipIds16 stat16;

        // add cache
        if (sDictAnimationClipIdCache.TryGetValue(trimStr, out stat))
        {
            // Reuses the cached entry by casting it to the 16-direction table.
            stat16 = stat as AnimationDirectClipIds16;
        }
        else
        {
            stat16 = new AnimationDirectClipIds16();
            // Unlike the 8-direction loader, this one does not consult NeedAddDirect.
            if (aniType != AnimationType.StandBy)
            {
                stat16.mUp = animSprite.GetClipIdByName(trimStr + "U");
                stat16.mRightUp = animSprite.GetClipIdByName(trimStr + "RU1");
                stat16.mRightUp2 = animSprite.GetClipIdByName(trimStr + "RU2");
                stat16.mRightUp3 = animSprite.GetClipIdByName(trimStr + "RU3");

                stat16.mRight = animSprite.GetClipIdByName(trimStr + "R");

                stat16.mRightDown = animSprite.GetClipIdByName(trimStr + "RD1");
                stat16.mRightDown2 = animSprite.GetClipIdByName(trimStr + "RD2");
                stat16.mRightDown3 = animSprite.GetClipIdByName(trimStr + "RD3");

                stat16.mDown = animSprite.GetClipIdByName(trimStr + "D");
            }
            else
            {
                stat16.mUp = animSprite.GetClipIdByName(trimStr);
                stat16.mRightUp = stat16.mUp;
                stat16.mRightUp2 = stat16.mUp;
                stat16.mRightUp3 = stat16.mUp;
                stat16.mRight = stat16.mUp;
                stat16.mRightDown = stat16.mUp;
                stat16.mRightDown2 = stat16.mUp;
                stat16.mRightDown3 = stat16.mUp;
                stat16.mDown = stat16.mUp;
            }

            sDictAnimationClipIdCache.Add(trimStr, stat16);
        }

        // Slots 0–8 go from up, through right, to down in 22.5-degree steps; slots 9–15 repeat
        // slots 7 down to 1 for the mirrored left side.
        actClockIds[0] = stat16.mUp;
        actClockIds[1] = stat16.mRightUp3;
        actClockIds[2] = stat16.mRightUp2;
        actClockIds[3] = stat16.mRightUp;
        actClockIds[4] = stat16.mRight;
        actClockIds[5] = stat16.mRightDown3;
        actClockIds[6] = stat16.mRightDown2;
        actClockIds[7] = stat16.mRightDown;
        actClockIds[8] = stat16.mDown;
        actClockIds[9] = stat16.mRightDown;
        actClockIds[10] = stat16.mRightDown2;
        actClockIds[11] = stat16.mRightDown3;
        actClockIds[12] = stat16.mRight;
        actClockIds[13] = stat16.mRightUp;
        actClockIds[14] = stat16.mRightUp2;
        actClockIds[15] = stat16.mRightUp3;

        for (int i = 0; i < 16; i++)
        {
            // Slot 6 (mRightDown2) lands at 450, the same yaw as 90, which CalcDirect16 also maps
            // to mRightDown2.
            actClockAngle[i] = 315 + i * 22.5f;
        }

        return stat16;
    }

    public int uID
    {
        set
        {
            mUID = value;
        }
    }

    void Awake()
    {
        if (!Control3D)
        {
            // The sprite must be on this object, because every 2D path below reads it.
            animSprite = gameObject.GetComponent<tk2dAnimatedSprite>();
            if (IsDirect16)
            {
                // Shows the idle clip of the yaw-0 sector before any direction arrives.
                Act16 = GetClipIds16(AnimationType.Idle, UpgradeLevel);
                PlayAnimation(Act16.mRightUp2);
            }
            else
            {
                Act = GetClipIds(AnimationType.Idle, UpgradeLevel);
                PlayAnimation(Act.mRightUp);
            }
            // Places the attack point at 270 degrees around OrgPoint.
            RotateAttackPoint(270);
            // Aligns the sprite's forward with the camera's forward.
            transform.forward = EFCamera.instance.transform.forward;
            // Overrides any inspector value; BallistaAnim sets RandomRound in Start, which runs
            // after Awake.
            animControlType = AnimationControlType.Normal;

            if (IsDirect16)
            {
                // Length of the first idle run, drawn from the RandomManager stream chosen by
                // mUID.
                moveFrame = RandomManager.instance.Get(mUID).Rand(3, 6);
            }
            else
            {
                moveFrame = RandomManager.instance.Get(mUID).Rand(2, 4);
            }
        }
        else
        {
            // In 3D mode the Animator may sit on any child, and animSprite stays null.
            animControl = GetComponentInChildren<Animator>();
        }

        // Starts with no leftover trail.
        if (weaponTrail != null)
        {
            weaponTrail.ClearTrail();
        }

        mTimer = 0;
        mActionState = ActionState.Pre;
        // Changes nothing while ActType still holds Idle, because ActionChange ignores a repeated
        // type without needReset.
        ActionChange(AnimationType.Idle);
 
    }

    /// <summary>
    /// 更新逻辑
    /// </summary>
    public void UpdateLogic()
    {
        // Attack cycle: Pre waits for AttackDelayTime, then Post waits for
        // AttackActionCompleteTime on the same timer, and both then reset; for example, delay 0.3
        // and complete 1.0 fire the action at about 0.3 s and restart at about 1.0 s.
        if (ActType == AnimationType.Attack)
        {
            mTimer += Time.deltaTime;

            switch (mActionState)
            {
                case ActionState.Pre:
                    if (mTimer > AttackDelayTime)
                    {
                        if(attackActionDelegate != null)
                        {
                            attackActionDelegate();
                        }

                        // Gives the sprite a short scale pulse on each hit.
                        if(attackAnim != null)
                        {
                            attackAnim.Attack();
                        }

                        mActionState = ActionState.Post;
                    }
                    break;
                case ActionState.Post:

                    // animation real complete
                    if (mTimer > AttackActionCompleteTime)
                    {
                        // In 2D the current directional clip restarts from its first frame; in 3D
                        // the other attack variant is selected.
                        if (!Control3D)
                        {
                            PlayAnimation(CurrentActClipId);
                        }
                        else
                        {
                            AttackComplete();
                        }
                        
                        if (attackCompleteDelegate != null)
                        {
                            attackCompleteDelegate();
                        }

                        // Resetting to zero rather than subtracting drops any overshoot past the
                        // threshold, so each cycle runs up to one frame longer than set.
                        mActionState = ActionState.Pre;
                        mTimer = 0;
                    }
                    break;
                default:
                    break;
            }
        }
        else if (ActType == AnimationType.SAttack)
        {
            // The special attack uses the same two-phase timer with its own times, and has no
            // sprite replay because SAttackComplete only sets the Animator.
            mTimer += Time.deltaTime;

            switch (mActionState)
            {
                case ActionState.Pre:
                    if (mTimer > AttackSDelayTime)
                    {
                        if(s_attackActionDelegate != null)
                        {
                            s_attackActionDelegate();
                        }
                       
                        mActionState = ActionState.Post;
                    }
                    break;
                case ActionState.Post:

                    // animation real complete
                    if (mTimer > AttackSCompleteTime)
                    {
                        SAttackComplete();

                        if (s_attackAllCompleteDelegate != null)
                        {
                            s_attackAllCompleteDelegate();
                        }

                        mActionState = ActionState.Pre;
                        mTimer = 0;
                    }
                    break;
                default:
                    break;
            }
        }

        // Random idle turning runs only for 2D RandomRound units while they are idle.
        if (!Control3D)
        {
            if (animControlType == AnimationControlType.RandomRound && ActType == AnimationType.Idle)
            {
                PlayIdleManualAnimation();
            }
        }
        else
        {
            // The weapon trail advances only during attacks, using absolute time and the frame
            // delta.
            if(ActType == AnimationType.Attack || ActType == AnimationType.SAttack)
            {
                if (weaponTrail != null)
                {
                    weaponTrail.Itterate(Time.time);
                    weaponTrail.UpdateTrail(Time.time, Time.deltaTime);
                }
            }
        }
    }

    public void LevelChange(int level)
    {
        // level is one-based, so level 1 selects animStatus[0]; needReset makes the idle table
        // reload even when the unit is already idle.
        UpgradeLevel = level - 1;
        ActionChange(AnimationType.Idle, true);
    }

    public void ActionChange(AnimationType actType, bool needReset = false)
    {
        if (!Control3D)
        {
            // A repeated type is ignored unless needReset is set, so within one action only
            // direction changes decide the clip.
            if (actType != ActType || needReset)
            {
                ActType = actType;

                if (IsDirect16)
                {
                    Act16 = GetClipIds16(actType, UpgradeLevel);
                }
                else
                {
                    Act = GetClipIds(actType, UpgradeLevel);
                }

                // Re-applies the last direction so the new action's clip for the current facing
                // plays at once.
                DirectChange(Direct);
            }
        }
        else
        {
            // 3D mode ignores needReset.
            if (actType != ActType)
            {
                ActType = actType;
                SetAction3D(actType);
            }
        }
    }

    public void DirectChange(Vector3 dir)
    {
        if (!Control3D)
        {
            // If Awake has not found a sprite yet, the direction is not stored at all.
            if(animSprite == null)
            {
                return;
            }

            Direct = dir;

            // calc forward angle
            float angle = Vector3.Angle(new Vector3(0, 0, 1), new Vector3(Direct.x, 0, Direct.z));

            // Vector3.Angle gives 0–180 on the ground plane, and a negative x mirrors it to
            // 180–360, giving a yaw measured clockwise from +z: (1,0,0) gives 90 and (-1,0,0)
            // gives 270.
            if (Direct.x < 0)
            {
                angle = 360 - angle;
            }

            if (IsDirect16)
            {
                CalcDirect16(angle);
            }
            else
            {
                CalcDirect8(angle);
            }
        }
        else
        {
            Direct = dir;

            // calc forward angle
            float angle = Vector3.Angle(new Vector3(0, 0, 1), new Vector3(Direct.x, 0, Direct.z));

            if (Direct.x < 0)
            {
                angle = 360 - angle;
            }

            // Uses the yaw from the same formula, so (-1,0,1) turns the model to 315.
            gameObject.transform.localEulerAngles = new Vector3(0, angle, 0);
        }
    }


    // 设置动作动画
    void SetAnimation(int clipId)
    {
        // A facing change during an attack restarts the attack cycle, so delay and completion are
        // timed from the new clip.
        if (ActType == AnimationType.Attack)
        {
            mTimer = 0;
            mActionState = ActionState.Pre;
        }

        PlayAnimation(clipId);
    }

    // real animation play
    void PlayAnimation(int clipId)
    {
        // Remembered so the attack cycle can replay the same clip.
        CurrentActClipId = clipId;

        animSprite.Play(clipId);

        // Attack clips return to idle on completion unless the unit is in RandomRound mode; every
        // other action clears the callback.
        if (ActType == AnimationType.Attack)
        {
            animSprite.CurrentClip.fps = frameRate;

            if (animControlType == AnimationControlType.RandomRound)
            {
                animSprite.animationCompleteDelegate = null;
            }
            else
            {
                animSprite.animationCompleteDelegate = PlayIdleAfterAttack;
            }
        }
        else
        {
            animSprite.CurrentClip.fps = frameRate;
            animSprite.animationCompleteDelegate = null;
        }

        // The flag comes from the last clip-table load, or from PlayIdleAnim, which sets it to
        // true.
        if (NeedOnceForCompleteEvent)
        {
            animSprite.CurrentClip.wrapMode = tk2dSpriteAnimationClip.WrapMode.Once;
        }
        else
        {
            animSprite.CurrentClip.wrapMode = tk2dSpriteAnimationClip.WrapMode.Loop;
        }

        // Restarts the clip at frame 0 with the fps and wrap mode just set.
        animSprite.Play(animSprite.CurrentClip, 0, animSprite.CurrentClip.fps);
    }

    void RotateAttackPoint(float targetAngle)
    {
       if(AttackPoint != null)
       {
           // Turns around OrgPoint by the difference to the target to move the point, for example
           // by -270 when going from 270 to 0, then writes the target yaw so the stored angle
           // matches it.
           float angle = targetAngle - AttackPoint.localEulerAngles.y;
           AttackPoint.RotateAround(OrgPoint.position, new Vector3(0.0f, 1.0f, 0.0f), angle);

           Vector3 newAngle = AttackPoint.localEulerAngles;
           newAngle.y = targetAngle;
           AttackPoint.localEulerAngles = newAngle;
       }
    }

    void PlayIdleAfterAttack(tk2dAnimatedSprite sprite, int clipId)
    {
        // Cleared first so that completion of the idle clip does not call back here.
        animSprite.animationCompleteDelegate = null;
        PlayIdleAnim();
    }

    void PlayIdleAnim()
    {
        // calc forward angle
        float angle = Vector3.Angle(new Vector3(0, 0, 1), new Vector3(Direct.x, 0, Direct.z));

        if (Direct.x < 0)
        {
            angle = 360 - angle;
        }

        // A 16-direction unit picks its idle clip from the 16-slot clock that GetClipIds16 fills.
        if (IsDirect16)
        {
            GetClipIds16(AnimationType.Idle, UpgradeLevel);
            NeedOnceForCompleteEvent = true;
            // Rounds to the nearest 22.5-degree slot counted from 315 and wraps negatives: angle
            // 90 gives round(-10) = -10, then slot 6 (mRightDown2); angle 0 gives slot 2.
            int index = ((Mathf.RoundToInt((angle - 315) / 22.5f) % 16) + 16) % 16;
            // Plays directly on the sprite, so fps, wrap mode and the attack point are left
            // untouched and CurrentActClipId keeps its old value.
            animSprite.Play(actClockIds[index]);
            // Slots 0–8 must be unflipped and slots 9–15 flipped; the sprite is flipped only when
            // its current scale disagrees.
            if ((index < 9) == (animSprite.scale.x < 0))
            {
                animSprite.FlipX();
            }
            return;
        }

        // The 8-direction table also overwrites the idle clock arrays.
        AnimationDirectClipIds stat = GetClipIds(AnimationType.Idle, UpgradeLevel);

        // Set after the load, which cleared the flag for Idle, so the next PlayAnimation uses Once
        // wrap mode.
        NeedOnceForCompleteEvent = true;

        // Uses the same sector bounds as CalcDirect8; the three left sectors flip when not yet
        // mirrored, and the five others unflip.
        if (angle > 292.5 && angle <= 337.5)
        {
            animSprite.Play(stat.mUp);
            if (animSprite.scale.x < 0)
            {
                animSprite.FlipX();
            }
        }
        else if (angle > 337.5 || angle <= 22.5)
        {
            animSprite.Play(stat.mRightUp);
            if (animSprite.scale.x < 0)
            {
                animSprite.FlipX();
            }
        }
        else if (angle > 22.5 && angle <= 67.5)
        {
            animSprite.Play(stat.mRight);
            if (animSprite.scale.x < 0)
            {
                animSprite.FlipX();
            }
        }
        else if (angle > 67.5 && angle <= 112.5)
        {
            animSprite.Play(stat.mRightDown);
            if (animSprite.scale.x < 0)
            {
                animSprite.FlipX();
            }
        }
        else if (angle > 112.5 && angle <= 157.5)
        {
            animSprite.Play(stat.mDown);
            if (animSprite.scale.x < 0)
            {
                animSprite.FlipX();
            }
        }
        else if (angle > 157.5 && angle <= 202.5)
        {
            animSprite.Play(stat.mRightDown);
            if (animSprite.scale.x > 0)
            {
                animSprite.FlipX();
            }
        }
        else if (angle > 202.5 && angle <= 247.5)
        {
            animSprite.Play(stat.mRight);
            if (animSprite.scale.x > 0)
            {
                animSprite.FlipX();
            }
        }
        else if (angle > 247.5 && angle <= 292.5)
        {
            animSprite.Play(stat.mRightUp);
            if (animSprite.scale.x > 0)
            {
                animSprite.FlipX();
            }
        }
    }

    /// <summary>
    /// Sector boundaries sit halfway between the 45-degree facings. Left-facing sectors (157.5 to
    /// 337.5, except up) mirror a right clip. needFlip is true when the current flip state
    /// is wrong.
    /// </summary>
    void CalcDirect8(float angle)
    {
        // targetAngle is the sector centre; for example, 100 falls in 67.5–112.5 and gives
        // mRightDown at 90.
        int targetId;
        float targetAngle;
        bool needFlip;

        if (angle > 337.5F || angle <= 22.5F)
        {
            targetId = Act.mRightUp;
            targetAngle = 0;
            needFlip = animSprite.scale.x < 0;
        }
        else if (angle > 292.5F)
        {
            targetId = Act.mUp;
            targetAngle = 315;
            needFlip = animSprite.scale.x < 0;
        }
        else if (angle > 247.5f)
        {
            targetId = Act.mRightUp;
            targetAngle = 270;
            needFlip = animSprite.scale.x > 0;
        }
        else if (angle > 202.5)
        {
            targetId = Act.mRight;
            targetAngle = 225;
            needFlip = animSprite.scale.x > 0;
        }
        else if (angle > 157.5)
        {
            targetId = Act.mRightDown;
            targetAngle = 180;
            needFlip = animSprite.scale.x > 0;
        }
        else if (angle > 112.5)
        {
            targetId = Act.mDown;
            targetAngle = 135;
            needFlip = animSprite.scale.x < 0;
        }
        else if (angle > 67.5)
        {
            targetId = Act.mRightDown;
            targetAngle = 90;
            needFlip = animSprite.scale.x < 0;
        }
        else
        {
            targetId = Act.mRight;
            targetAngle = 45;
            needFlip = animSprite.scale.x < 0;
        }

        // Only a different clip restarts playback, so repeated calls with small direction changes
        // keep the animation running; an id of -1 is never played.
        if (animSprite.clipId != targetId && targetId != -1)
        {
            SetAnimation(targetId);
        }

        // The flip is applied even when the clip did not change, because a mirrored sector shares
        // its clip with an unmirrored one, as 45 and 225 both use mRight.
        if (needFlip)
        {
            animSprite.FlipX();
        }

        // Keeps the attack point on the sector centre.
        RotateAttackPoint(targetAngle);

    }

    void CalcDirect16(float angle)
    {
        // Sectors are 22.5 degrees wide around the slot angles of GetClipIds16, and those from
        // 157.5 to 292.5 are mirrored; for example, 200 falls in 191.25–213.75 and plays
        // mRightDown3 flipped, at 202.5.
        int targetId;
        float targetAngle;
        bool needFlip;

        // An angle of exactly 11.25 is not in this sector and falls through to the last branch, at
        // 22.5.
        if (angle > 348.75f || angle < 11.25f)
        {
            targetId = Act16.mRightUp2;
            targetAngle = 0;
            needFlip = animSprite.scale.x < 0;
        }
        else if (angle > 326.25f)
        {
            targetId = Act16.mRightUp3;
            targetAngle = 337.5f;
            needFlip = animSprite.scale.x < 0;
        }
        else if (angle > 303.75f)
        {
            targetId = Act16.mUp;
            targetAngle = 315;
            needFlip = animSprite.scale.x < 0;
        }
        else if (angle > 281.25f)
        {
            targetId = Act16.mRightUp3;
            targetAngle = 292.5f;
            needFlip = animSprite.scale.x > 0;
        }
        else if (angle > 258.75)
        {
            targetId = Act16.mRightUp2;
            targetAngle = 270;
            needFlip = animSprite.scale.x > 0;

        }
        else if (angle > 236.25)
        {
            targetId = Act16.mRightUp;
            targetAngle = 247.5F;
            needFlip = animSprite.scale.x > 0;
        }
        else if (angle > 213.75)
        {
            targetId = Act16.mRight;
            targetAngle = 225F;
            needFlip = animSprite.scale.x > 0;
        }
        else if (angle > 191.25)
        {
            targetId = Act16.mRightDown3;
            targetAngle = 202.5F;
            needFlip = animSprite.scale.x > 0;
        }
        else if (angle > 168.75)
        {
            targetId = Act16.mRightDown2;
            targetAngle = 180F;
            needFlip = animSprite.scale.x > 0;
        }
        else if (angle > 146.25)
        {
            targetId = Act16.mRightDown;
            targetAngle = 157.5F;
            needFlip = animSprite.scale.x > 0;
        }
        else if (angle > 123.75)
        {
            targetId = Act16.mDown;
            targetAngle = 135F;
            needFlip = animSprite.scale.x < 0;
        }
        else if (angle > 101.25)
        {
            targetId = Act16.mRightDown;
            targetAngle = 112.5F;
            needFlip = animSprite.scale.x < 0;
        }
        else if (angle > 78.75)
        {
            targetId = Act16.mRightDown2;
            targetAngle = 90F;
            needFlip = animSprite.scale.x < 0;
        }
        else if (angle > 56.25)
        {
            targetId = Act16.mRightDown3;
            targetAngle = 67.5F;
            needFlip = animSprite.scale.x < 0;
        }
        else if (angle > 33.75)
        {
            targetId = Act16.mRight;
            targetAngle = 45F;
            needFlip = animSprite.scale.x < 0;
        }
        else
        {
            targetId = Act16.mRightUp;
            targetAngle = 22.5f;
            needFlip = animSprite.scale.x < 0;
        }

        // Playback, flip and attack-point rules are the same as in CalcDirect8.
        if (animSprite.clipId != targetId && targetId != -1)
        {
            SetAnimation(targetId);
        }

        if (needFlip)
        {
            animSprite.FlipX();
        }

        RotateAttackPoint(targetAngle);
    }

    void PlayIdleManualAnimation()
    {
        // In the turning phase the clock moves one step every RandomIdleTime seconds until
        // moveFrame steps are done, then pauses for waitTime seconds; for example, moveFrame 3
        // with RandomIdleTime 0.5 turns three slots in 1.5 s, then rests.
        if (!inWait)
        {
            waitElapsed += Time.deltaTime;
            if (waitElapsed > RandomIdleTime)
            {
                waitElapsed = 0;

                // The turning direction is chosen only at the start of a run, so a run turns one
                // way throughout.
                if (actAnimFrameCount == 0)
                {
                    if (RandomManager.instance.Get(mUID).value > 0.5F)
                    {
                        clockwise = true;
                    }
                    else
                    {
                        clockwise = false;
                    }
                }

                if (clockwise)
                {
                    actClockIndex++;
                }
                else
                {
                    actClockIndex--;
                }

                // Wraps the slot within the 16- or 8-slot clock; for example, slot 7 stepping
                // clockwise in 8-direction mode becomes 0.
                if (IsDirect16)
                {
                    if (actClockIndex > 15)
                    {
                        actClockIndex = 0;
                    }

                    if (actClockIndex < 0)
                    {
                        actClockIndex = 15;
                    }
                }
                else
                {
                    if (actClockIndex > 7)
                    {
                        actClockIndex = 0;
                    }

                    if (actClockIndex < 0)
                    {
                        actClockIndex = 7;
                    }
                }

                // Plays from whichever table was loaded last, which is the idle table while
                // idling.
                animSprite.Play(actClockIds[actClockIndex]);

                RotateAttackPoint(actClockAngle[actClockIndex]);

                // Mirrors the left half, meaning slots 9–15 of 16 or slots 5–7 of 8.
                if (IsDirect16)
                {
                    if (actClockIndex < 9)
                    {
                        if (animSprite.scale.x < 0)
                        {
                            animSprite.FlipX();
                        }
                    }
                    else
                    {
                        if (animSprite.scale.x > 0)
                        {
                            animSprite.FlipX();
                        }
                    }
                }
                else
                {
                    if (actClockIndex < 5)
                    {
                        if (animSprite.scale.x < 0)
                        {
                            animSprite.FlipX();
                        }
                    }
                    else
                    {
                        if (animSprite.scale.x > 0)
                        {
                            animSprite.FlipX();
                        }
                    }
                }

                actAnimFrameCount++;
                // Counting modulo moveFrame returns to zero after exactly moveFrame steps, which
                // ends the run.
                actAnimFrameCount = actAnimFrameCount % moveFrame;
                if (actAnimFrameCount == 0)
                {
                    inWait = true;
                }
            }
        }
        else
        {
            waitElapsed += Time.deltaTime;

            if (waitElapsed > waitTime)
            {
                inWait = false;
                waitElapsed = 0;
                // A new pause length and run length are drawn for the next cycle from this unit's
                // stream.
                waitTime = RandomManager.instance.Get(mUID).Rand(2, 5);
                if (IsDirect16)
                {
                    moveFrame = RandomManager.instance.Get(mUID).Rand(3, 6);
                }
                else
                {
                    moveFrame = RandomManager.instance.Get(mUID).Rand(2, 4);
                }
            }
        }
    }

    void SetAction3D(AnimationType actType)
    {
        // Attack and special attack start a fresh timed cycle and set the trail timing; the change
        // actions set Idle first, then their own value below.
        switch (actType)
        {
            case AnimationType.Attack:
                if (weaponTrail != null)
                {
                    weaponTrail.SetTime(0.5f, 0.3f, 1f);
                }

                mTimer = 0;
                mActionState = ActionState.Pre; 
                break;
            case AnimationType.SAttack:
                if (weaponTrail != null)
                {
                    weaponTrail.SetTime(0.5f, 0.3f, 1f);
                }

                mTimer = 0;
                mActionState = ActionState.Pre; 
                break;
            case AnimationType.LevelUp:
            case AnimationType.ChangeCloth:
            case AnimationType.ChangeHead:
            case AnimationType.ChangeWeapon:
                SetActionType(AnimationType.Idle);
                break;
            default:
                break;
        }
        // For Attack, RandomAttackAction right after this replaces the value with an attack
        // variant.
        SetActionType(actType);
        RandomAttackAction();
    }

    void SetActionType(AnimationType type)
    {
        animControl.SetInteger("ActionType", (int)type);
    }

    public WeaponTrail weaponTrail;
    public void SetWeapon(string itemSprite)
    {
        mWeaponItemSprite = itemSprite;
    }

    public void AttackWeaponEffect()
    {
        // Spawns the hit effect at the unit's position for the weapon set by SetWeapon; until
        // SetWeapon is called the name is empty.
        XCEffectManager.instance.WeaponHitSPEffect(transform.position, mWeaponItemSprite);
    }

    void AttackAnimComplete()
    {
        // Drops the trail drawn during the attack.
        if (weaponTrail != null)
        {
            weaponTrail.ClearTrail();
        }
    }

    void AttackComplete()
    {
        // Counting before the switch makes consecutive cycles alternate: count 1 gives Attack1 and
        // count 2 gives Attack2, after the cycle started with Attack2 at count 0.
        attackCount++;

        RandomAttackAction();
    }

    /// <summary>
    /// Alternates Animator ActionType between Attack2 and Attack1 on each completed attack, starting with Attack2
    /// when attackCount is even.
    /// </summary>
    void RandomAttackAction()
    {
        if (ActType == AnimationType.Attack)
        {
            if (attackCount % 2 == 0)
            {
                animControl.SetInteger("ActionType", (int)AttackChange.Attack2);
            }
            else
            {
                animControl.SetInteger("ActionType", (int)AttackChange.Attack1);
            }
        }
    }

    void SAttackComplete()
    {
        // Restores the special-attack value after the cycle, since ActType is still SAttack at
        // this point.
        animControl.SetInteger("ActionType", (int)ActType);
    }

    void SingleActComplete()
    {
        // Returns the Animator to idle without changing ActType.
        animControl.SetInteger("ActionType", (int)AnimationType.Idle);
    }
}
