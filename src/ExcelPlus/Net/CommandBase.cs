/*
 * Defines the header shared by the commands and the length-prefixed UTF-8 string format they use.
 * WriteToStream sends the command type as an int, then the database name, table name and tag as
 * strings. Derived classes call the base method first and append their own data, and their readers
 * likewise call the base reader first.
 */
using System.Text;
using System.IO;

namespace ExcelPlus.Net
{
    /// <summary>
    /// 服务器发送请求命令 
    /// </summary>
    public abstract class CommandBase : IDBCommand
    {
        private DBCommandType commandType;
        /// <summary>
        /// 命令类型
        /// </summary>
        public DBCommandType CommandType
        {
            get { return commandType; }
            set { commandType = value; }
        }

        private string dataBaseName;
        /// <summary>
        /// 数据库名称
        /// </summary>
        public string DataBaseName
        {
            get { return dataBaseName; }
            set { dataBaseName = value; }
        }

        private string tableName;
        /// <summary>
        /// 表名称
        /// </summary>
        public string TableName
        {
            get { return tableName; }
            set { tableName = value; }
        }

        private string tag;
        /// <summary>
        /// 标记
        /// </summary>
        public string Tag
        {
            get { return tag; }
            set { tag = value; }
        }

        /// <summary>
        /// 将自身写入数据流中
        /// </summary>
        /// <param name="br"></param>
        public virtual void WriteToStream(BinaryWriter br)
        {
            br.Write((int)commandType);
            WriteString(dataBaseName, br);
            WriteString(tableName, br);
            WriteString(tag, br);
        }

        /// <summary>
        /// 从流中读取自身
        /// </summary>
        /// <param name="br"></param>
        public virtual void ReadFromStream(BinaryReader br)
        {
            // Reading starts after the command-type int. WriteToStream writes that int first, but
            // it is not read here, so the stream must already be positioned past it.
            dataBaseName = ReadString(br);
            tableName = ReadString(br);
            tag = ReadString(br);
        }

        /// <summary>
        /// 先写入本字符串的字节流长度（用四个字节表示），之后再写入字节流
        /// 如果是空字符串，将写入 0
        /// </summary>
        /// <param name="str"></param>
        /// <param name="br"></param>
        public static void WriteString(string str, BinaryWriter br)
        {
            // Null and empty both go out as length 0, and ReadString turns 0 into null, so an
            // empty string comes back as null.
            if (str == null)
            {
                str = "";
            }
            if (str.Length == 0)
            {
                br.Write(0);
            }
            else
            {
                byte[] ss = Encoding.UTF8.GetBytes(str);
                // The prefix counts UTF-8 bytes, not characters: two Chinese characters take 6
                // bytes.
                br.Write(ss.Length);
                br.Write(ss);
            }
        }
        /// <summary>
        /// 从数据流中读取一个字符串
        /// </summary>
        /// <param name="br"></param>
        /// <returns></returns>
        public static string ReadString(BinaryReader br)
        {
            int l = br.ReadInt32();
            // A length of zero or less returns null without reading further.
            if (l > 0)
            {
                // The length is checked before the read, so a bad length cannot request more bytes
                // than the stream holds.
                if (l > RemainingBytes(br))
                {
                    throw new EndOfStreamException();
                }
                byte[] ss = br.ReadBytes(l);
                return Encoding.UTF8.GetString(ss);
            }
            else
            {
                return null;
            }
        }

        protected static long RemainingBytes(BinaryReader br)
        {
            Stream s = br.BaseStream;
            // A non-seekable stream reports long.MaxValue, so length checks that use it pass and
            // only the reads themselves can fail.
            return s.CanSeek ? s.Length - s.Position : long.MaxValue;
        }
    }
}
