namespace EmpireForce
{
    /// <summary>
    /// Unlocks a hero (or raises its star) with the hero soul item given (hero.unlock); on success
    /// the soul is spent and the hero joins the player's heroes.
    /// </summary>
    public class EvtUnlockHero : CommonWWWEvent
    {
        private EFObjectID mHeroID;
        private string mItemGuid;
        private System.Action<bool> mCallback;

        public EvtUnlockHero(EFObjectID heroID, string itemGuid, System.Action<bool> callback) : base("hero.unlock")
        {
            mHeroID = heroID;
            mItemGuid = itemGuid;
            mCallback = callback;
            AddData("hero_id", (int)heroID);
            AddData("item_guid", itemGuid);
            ProcessingMask.Show();
        }

        protected override void response(int code)
        {
            base.response(code);
            ProcessingMask.Hide();
            if (code == 0)
            {
                MePlayerData player = XCPlayerManager.instance.Player;
                HeroData hero;
                if (!player.heroDict.TryGetValue(mHeroID, out hero))
                {
                    hero = new HeroData();
                    hero.objectID = (int)mHeroID;
                    hero.level = 1;
                    // Slot 0: in no slot (ViewUI and HeroEnhanceSlot count a hero assigned when it is not 0).
                    hero.slotIndex = 0;
                    hero.slotAttackIndex = 0;
                    player.heroDict.Add(mHeroID, hero);
                    XCItemDataManager.Instance.SelfData.heros.Add(hero);
                }
                if (RecvData.ContainsKey("star"))
                    hero.starValue = GetInteger("star");
                if (RecvData.ContainsKey("hp"))
                    hero.hp = GetInteger("hp");
                // The soul stack left, as the server counts it.
                Item soul = XCItemDataManager.Instance.getItemByGuid(mItemGuid, null);
                if (soul != null && RecvData.ContainsKey("stack"))
                    soul.stack = GetInteger("stack");
            }
            if (mCallback != null)
                mCallback(code == 0);
        }
    }
}
