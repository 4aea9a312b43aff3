namespace EmpireForce
{
    /// <summary>
    /// Spends recovery potions on a wounded hero (hero.recover): num potions of the stack given; on
    /// success the stack left is the server's and the hero's recovery is shortened by them.
    /// </summary>
    public class EvtRecoverHero : CommonWWWEvent
    {
        // The recovery time one potion takes off: a gem's worth (EFUtility.ConvertTrainTimeToGem).
        public const int PotionSeconds = 120;

        private EFObjectID mHeroID;
        private string mItemGuid;
        private int mNum;
        private System.Action<bool> mCallback;

        public EvtRecoverHero(EFObjectID heroID, string itemGuid, int num, System.Action<bool> callback) : base("hero.recover")
        {
            mHeroID = heroID;
            mItemGuid = itemGuid;
            mNum = num;
            mCallback = callback;
            AddData("hero_id", (int)heroID);
            AddData("item_guid", itemGuid);
            AddData("num", num);
            ProcessingMask.Show();
        }

        protected override void response(int code)
        {
            base.response(code);
            ProcessingMask.Hide();
            HeroData hero;
            if (code == 0 && XCPlayerManager.instance.Player.heroDict.TryGetValue(mHeroID, out hero))
            {
                Item potion = XCItemDataManager.Instance.getItemByGuid(mItemGuid, null);
                if (potion != null)
                    potion.stack = GetInteger("stack");
                // Healed as if the potions' time had passed; the next command call saves the hero.
                if (HeroUI.GetHeroState(hero).recoverTime <= mNum * PotionSeconds)
                {
                    HeroBasePredefinedData pre = EFUtility.GetHeroPreData().GetData(mHeroID);
                    HeroUpgradePredefinedData up = pre.GetUpgradeData((int)hero.level - 1, hero.starValue);
                    hero.hp = (int)up.hitPoints + ((int)hero.level - 1) * (int)up.upHitPoints;
                    hero.recoverStartTime = 0;
                }
                else
                {
                    hero.recoverStartTime = (int)hero.recoverStartTime - mNum * PotionSeconds;
                }
                hero.IsDirty = true;
            }
            if (mCallback != null)
                mCallback(code == 0);
        }
    }
}
