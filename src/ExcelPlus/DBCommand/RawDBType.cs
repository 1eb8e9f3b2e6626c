namespace ExcelPlus.DBCommand
{
    /// <summary>
    /// The kind of a RawDBCommand: how its SQL text is run.
    /// </summary>
    enum RawDBType
    {
        ExecuteNonQuery,
        ExecuteScalar,
        ExecuteReader
    }
}
