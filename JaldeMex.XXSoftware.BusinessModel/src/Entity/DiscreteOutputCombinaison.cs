namespace JaldeMex.XXSoftware.BusinessModel.Entity
{
    /// <summary>
    /// Describes ODS SetupODS output parameters combinaison
    /// </summary>
    public enum DiscreteOutputCombinaison
    {
        /// <summary>
        /// The O1 NO(0)
        /// </summary>
        O1_NO = 0,

        /// <summary>
        /// THE O1 NC(1)
        /// </summary>
        O1_NC = 1,

        /// <summary>
        /// THE O2 NO(2)
        /// </summary>
        O2_NO = 2,

        /// <summary>
        /// THE O2 NC(3)
        /// </summary>
        O2_NC = 3,
    }
}
