namespace EmpireForce
{
    /// <summary>
    /// An item worn on a hero (its ItCf is an EquipmentConfig). rif is the server time until which
    /// its enchant effect shows.
    /// </summary>
    public class Equipment : Item
    {
        public long rif;
    }
}
