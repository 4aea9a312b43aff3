using System.Collections.Generic;

namespace EmpireForce
{
    /// <summary>
    /// One item a player owns (equipment, recall or skill item): its server guid and code, its
    /// stack, level, the equipment position it is worn in (0 when not worn), its configuration
    /// (ItCf) and the attribute benefits it gives a hero.
    /// </summary>
    public class Item
    {
        /// <summary>
        /// One attribute raise: the base value for the item's level plus what enhancing added.
        /// </summary>
        public class Benefit
        {
            public EConfig.Attrs att;
            public float val;
            public float enhanceVal;

            public Benefit()
            {
            }

            public Benefit(EConfig.Attrs att, float val, float enhanceVal)
            {
                this.att = att;
                this.val = val;
                this.enhanceVal = enhanceVal;
            }
        }

        public string item_guid;
        public string item_code;
        public int stack = 1;
        public int level = 1;
        public int position;
        public ItemConfig ItCf;
        public List<Benefit> Benefits = new List<Benefit>();
    }
}
