/*
 * Pairs an SQL command text with a RawDBType tag in a plain, mutable holder.
 */
namespace ExcelPlus.DBCommand
{
    class RawDBCommand
    {
        public RawDBType RawCommandType { get; set; }

        public string CommandText { get; set; }
    }
}
