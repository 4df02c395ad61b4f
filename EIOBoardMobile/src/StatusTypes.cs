namespace EIOBoardMobile
{
    /// <summary>
    /// Status type ids, as GlobalData holds them.
    /// </summary>
    public enum StatusTypes
    {
        InOffice = GlobalData.StatusType_In
    }
}
