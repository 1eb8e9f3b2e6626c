using System.IO;

namespace ExcelPlus.Net
{
    /// <summary>
    /// 服务器发送请求命令：CommandBase 所给的成员
    /// </summary>
    public interface IDBCommand
    {
        DBCommandType CommandType { get; set; }

        string DataBaseName { get; set; }

        string TableName { get; set; }

        string Tag { get; set; }

        void WriteToStream(BinaryWriter br);

        void ReadFromStream(BinaryReader br);
    }

    /// <summary>
    /// 命令类型
    /// </summary>
    public enum DBCommandType
    {
        /// <summary>
        /// Sent as an Int32 in the command header, so reordering changes the value on the wire.
        /// </summary>
        Insert,
        InsertZK
    }

    /// <summary>
    /// AddCommand 每列的类型
    /// </summary>
    public enum DataType
    {
        /// <summary>
        /// Written as an Int32 per column, so reordering breaks the reads on the other side.
        /// </summary>
        Int32,
        Int64,
        Double,
        String,
        Blob
    }
}
