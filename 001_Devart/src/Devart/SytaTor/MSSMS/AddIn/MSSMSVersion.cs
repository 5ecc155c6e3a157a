namespace Devart.SytaTor.MSSMS.AddIn
{
    /// <summary>
    /// The Management Studio versions the add-in tells apart; each has its own module assembly.
    /// </summary>
    public enum MSSMSVersion
    {
        Unknown,
        SQLServer2005,
        SQLServer2005SP2,
        SQLServer2008,
        SQLServer2008R2,
        SQLServer2012,
        SQLServer2014
    }
}
