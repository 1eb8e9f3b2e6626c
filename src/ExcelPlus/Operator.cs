using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ExcelPlus
{
    /// <summary>
    /// 当前操作员：编号、姓名和可用的操作（权限）
    /// </summary>
    static class Operator
    {
        public static int Id { get; set; }

        public static string Name { get; set; }

        /// <summary>
        /// Starts empty, so GetOPAuthorityIndex reports false for every name until a list is
        /// assigned.
        /// </summary>
        public static List<string> Authorities { get; set; } = new List<string>();

        /// <summary>
        /// 读 yhmmb.qx：Int32 个数，然后每个操作名一个 Int32 字节数和它的 UTF-8 字节。null 为没有权限，截断的数据抛出 EndOfStreamException
        /// </summary>
        public static List<string> TranslateToAuts(byte[] buffer)
        {
            List<string> auts = new List<string>();
            if (buffer == null)
            {
                return auts;
            }
            using (BinaryReader br = new BinaryReader(new MemoryStream(buffer)))
            {
                // A count of zero or less skips the loop and yields an empty list.
                int count = br.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    // A negative length makes ReadBytes throw ArgumentOutOfRangeException.
                    int length = br.ReadInt32();
                    byte[] name = br.ReadBytes(length);
                    // ReadBytes returns fewer bytes at the end of the stream instead of throwing,
                    // so a short read is turned into the exception here.
                    if (name.Length < length)
                    {
                        throw new EndOfStreamException();
                    }
                    auts.Add(Encoding.UTF8.GetString(name));
                }
            }
            return auts;
        }

        /// <summary>
        /// 写出 TranslateToAuts 读的格式
        /// </summary>
        public static byte[] TranslateToBytes(List<string> auts)
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            bw.Write(auts.Count);
            foreach (string aut in auts)
            {
                // Each length is a UTF-8 byte count, not a character count; "价格" is 2 characters
                // but 6 bytes.
                byte[] buffer = Encoding.UTF8.GetBytes(aut);
                bw.Write(buffer.Length);
                bw.Write(buffer);
            }
            // Close flushes the writer into the stream; ToArray still works on the closed
            // MemoryStream.
            bw.Close();
            return ms.ToArray();
        }

        /// <summary>
        /// 操作员是否有该操作，index 为它在 Authorities 中的位置（没有时为 -1）
        /// </summary>
        public static bool GetOPAuthorityIndex(string name, out int index)
        {
            // Exact, case-sensitive match; with a duplicate name, index is its first position.
            index = Authorities.IndexOf(name);
            return index >= 0;
        }
    }

    /// <summary>
    /// yhmmb 的一行，列在更换操作员的下拉框中
    /// </summary>
    class UserPassword
    {
        public UserPassword(int id, string name, string password)
        {
            Id = id;
            Name = name;
            Password = password;
        }

        public int Id { get; private set; }

        public string Name { get; private set; }

        public string Password { get; private set; }

        public override string ToString()
        {
            // The list shows only the name; the password is never part of the displayed text.
            return Name;
        }
    }
}
