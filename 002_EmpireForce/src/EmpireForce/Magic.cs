using UnityEngine;

namespace EmpireForce
{
    /// <summary>
    /// A spell cast on the battlefield (meteor, ice). The scene manager places a copy of the
    /// spell's prefab at the cast point, calls Init and steps it (UpdateLogic) until it removes
    /// itself. _st is the spell's stage, _t its timer; _preData and _upgData are the spell's
    /// predefined data at the caster's spell level.
    /// </summary>
    public abstract class Magic : AbstractLogicBehaviour
    {
        protected float _t;
        protected int _st;
        protected TemplePre _preData;
        protected TempleUpgradeData _upgData;
        protected int _level = 1;
        private AudioSource _audio;

        protected abstract EFObjectID Id { get; }

        public EFObjectID objectID
        {
            get { return Id; }
        }

        /// <summary>
        /// The spell's own sound source.
        /// </summary>
        protected AudioSource Audio
        {
            get
            {
                if (_audio == null)
                {
                    _audio = GetComponent<AudioSource>();
                    if (_audio == null)
                    {
                        _audio = gameObject.AddComponent<AudioSource>();
                    }
                }
                return _audio;
            }
        }

        /// <summary>
        /// The spell level the cast uses (the caster's, set by the scene before Init).
        /// </summary>
        public int level
        {
            get { return _level; }
            set { _level = value < 1 ? 1 : value; }
        }

        internal virtual void Init()
        {
            _t = 0f;
            _st = 0;
            _preData = EFUtility.GetTemplePreData().GetData(Id);
            int index = Mathf.Clamp(_level - 1, 0, _preData.upgradeData.Length - 1);
            _upgData = _preData.upgradeData[index];
        }

        /// <summary>
        /// The last stage: counts _t down, then the spell leaves the logic and the scene.
        /// </summary>
        protected void _DelayDestroy()
        {
            if ((_t -= Time.deltaTime) > 0f)
            {
                return;
            }

            ++_st;
            EFCamera.instance.activeSceneManager.RemoveLogicObject(this);
            Destroy(gameObject);
        }

        public override int LogicState
        {
            get { return this && _st < 2 ? 0 : 1; }
        }
    }
}
