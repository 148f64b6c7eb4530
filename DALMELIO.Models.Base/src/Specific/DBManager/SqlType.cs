namespace DALMELIO.Models.Base.Specific.DBManager
{
    /// <summary>
    /// Kind of a database statement.
    /// </summary>
    public enum SqlType
    {
        Insert = 0,
    }
}
