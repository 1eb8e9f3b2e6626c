using System;
using System.Data.SQLite;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.RegularExpressions;

namespace ExcelPlus
{
    /// <summary>
    /// BinaryFormatter in GetBytes requires this attribute.
    /// </summary>
    [Serializable]
    public class SQLiteCommand
    {
        private string commandText;
        /// <summary>
        /// 要执行的SQLite命令
        /// </summary>
        public string CommandText
        {
            get { return commandText; }
            set
            {
                // Parameters are cleared on every assignment, so set the text before adding
                // parameters.
                commandText = value;
                //设置命令时请清空所有参数
                parameters.Clear();
            }
        }

        private ListParameters parameters = new ListParameters();
        /// <summary>
        /// 命令中包含的参数
        /// </summary>
        public ListParameters Parameters
        {
            get { return parameters; }
            set { parameters = value; }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public SQLiteCommand()
        {

        }
        internal void MapParameters()
        {
            Type t; 
            foreach (Parameter par in parameters)
            {
                // Each parameter name is replaced in the text by a literal (see ReplaceName). Strings are
                // quoted with inner quotes doubled: O'Neil becomes 'O''Neil'. Enums become their
                // int value. Other types are left in place.
                t = par.Value.GetType();
                if (t == typeof(string))
                {
                    commandText = ReplaceName(commandText, par.Name, "'" + ((string)par.Value).Replace("'", "''") + "'");
                }
                else if (t.IsEnum)
                {
                    commandText = ReplaceName(commandText, par.Name, ((int)par.Value).ToString());
                }
            }
        }

        /// <summary>
        /// Replaces name only where it stands whole and outside quoted literals, so a longer name
        /// that starts with it (@v1 in @v10) and a value put in earlier stay as they are.
        /// </summary>
        static string ReplaceName(string text, string name, string literal)
        {
            return Regex.Replace(text, "'(?:[^']|'')*'|" + Regex.Escape(name) + @"(?!\w)", m => m.Value.StartsWith("'") ? m.Value : literal);
        }

        /// <summary>
        /// 获取它的二进制数据
        /// </summary>
        /// <returns></returns>
        public byte[] GetBytes()
        {
            using (MemoryStream ms = new MemoryStream())
            {
                BinaryFormatter bf = new BinaryFormatter();
                bf.Serialize(ms, this);
                return ms.ToArray();
            }
        }
    }
}
