namespace JaldeMex.XXSoftware.BusinessLogic
{
    /// <summary>
    /// the different communication types
    /// </summary>
    enum CommunicationType
    {
        MockCom,
        BoxCom,
        UnitTest,
    }
}
