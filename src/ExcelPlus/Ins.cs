/*
 * Keeps program-wide state in one static class, centred on a single shared SQLite connection and
 * command, with helpers for settings, registration text, value conversion and the main window.
 * ConnectDB opens DataBaseFile and creates the shared command. The query and settings methods
 * reuse that command by overwriting its CommandText, so ConnectDB must succeed before any of them
 * runs. CreateDB builds the schema and seed rows on a connection of its own. Settings are
 * item/value rows in pzb, stored mostly as UTF-8 or BitConverter bytes. ReadSettings caches them
 * in static fields, and WriteSettings inserts or updates them one at a time.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SQLite;
using System.Windows.Forms;
using System.Media;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using StriveEngine;
using System.Net.NetworkInformation;
using System.IO;
using Microsoft.Win32;
using ExcelPlus;


namespace ExcelPlus
{
    class Ins
    {
        /// <summary>
        /// CheckNetWork passes 0 for the reserved argument and discards the flags written to
        /// connectionDescription, keeping only the returned bool.
        /// </summary>
        [DllImport("wininet.dll")]
        protected internal extern static bool InternetGetConnectedState(out int connectionDescription, int reservedValue);

        private static string stringRegInfo;

        /// <summary>
        /// Filled by ReadSettings from the "version" row. Convert.ToInt32 of a missing (null) value
        /// gives 0, so a database without that row leaves it 0 rather than unchanged.
        /// </summary>
        private static int Version;

        /// <summary>
        /// Must be assigned before Log, ShowMessage, TopForm or BringMdiFormToFront is called,
        /// because each dereferences it without a null check.
        /// </summary>
        public static frmMain FMain { get; set; }

        private static string activeDataBase;

        private static string backupDataFolder;

        private static string historyDataFolder;

        static Ins()
        {
            stringBuilder = new StringBuilder();

            // Default database path next to the executable. Assign DataBaseFile before calling
            // ConnectDB or CreateDB if another file is wanted, since both read dataBaseFile when
            // they build their connection strings.
            dataBaseFile = (Application.StartupPath + "//ExcelFZServer.ini");

            settingsFiles = new Dictionary<string, float>();
        }

        public static void Log(string s)
        {
            FMain.SetListBox(s);
        }

        public static void ShowMessage(string s)
        {
            DEG d = () => { MessageBox.Show(FMain, s, Application.ProductName); };

            // Invoke runs the lambda on FMain's UI thread and waits for it to finish. The modal
            // MessageBox keeps the calling thread blocked until the user closes the box.
            FMain.Invoke(d);
        }

        public static short Port { get; set; }

        public static string IpAccount { get; set; }

        public static string IpPassword { get; set; }

        /// <summary>
        /// Raw registration text read from the "zcm" setting. RegCode and RegName both parse it,
        /// and neither caches the result.
        /// </summary>
        public static string StringRegInfo
        {
            get
            {
                return stringRegInfo;
            }
            set
            {
                stringRegInfo = value;
            }
        }

        /// <summary>
        /// Layout: one digit giving the width of a length field, that length field, the user name,
        /// then the code. For "205abcdeXYZ", headLength is 2, userLength is int.Parse("05") = 5,
        /// and the code starts at 1 + 2 + 5 = 8, giving "XYZ".
        /// </summary>
        protected internal static string RegCode
        {
            get
            {
                try
                {
                    int headLength = int.Parse(stringRegInfo.Substring(0, 1));

                    int userLength = int.Parse(stringRegInfo.Substring(1, headLength));

                    return stringRegInfo.Substring(1 + headLength + userLength);
                }
                catch
                {
                    // A null, too short or non-numeric stringRegInfo throws inside the try, and
                    // the getter then reports the empty string instead.
                    return "";
                }
            }
        }

        /// <summary>
        /// This and the two folder properties below are loaded by ReadSettings. Setting them
        /// changes only memory; a WriteSettings call is needed to keep the new value in pzb.
        /// </summary>
        public static string ActiveDataBase
        {
            get
            {
                return activeDataBase;
            }
            set
            {
                activeDataBase = value;
            }
        }

        public static string BackupDataFolder
        {
            get
            {
                return backupDataFolder;
            }
            set
            {
                backupDataFolder = value;
            }
        }

        public static string HistoryDataFolder
        {
            get
            {
                return historyDataFolder;
            }
            set
            {
                historyDataFolder = value;
            }
        }

        /// <summary>
        /// One builder shared by every caller. Callers clear it with ClearStringBuider before
        /// appending, as ClearTable does, so text from an earlier use does not end up in front of
        /// the new text.
        /// </summary>
        static StringBuilder stringBuilder;

        public static StringBuilder StringBuilder
        {
            get
            {
                return stringBuilder;
            }
            set
            {
                stringBuilder = value;
            }
        }

        public static void ClearStringBuider()
        {
            stringBuilder.Remove(0, stringBuilder.Length);
        }

        /// <summary>
        /// Created by ConnectDB and bound to conn. Every query helper overwrites its CommandText,
        /// so one statement must finish before the next helper is called.
        /// </summary>
        static System.Data.SQLite.SQLiteCommand sqlCommand;

        public static System.Data.SQLite.SQLiteCommand cmd
        {
            get
            {
                return sqlCommand;
            }
            set
            {
                sqlCommand = value;
            }
        }

        static SQLiteDataReader sqlReader;

        public static SQLiteDataReader reader
        {
            get
            {
                return sqlReader;
            }
            set
            {
                sqlReader = value;
            }
        }

        static SQLiteTransaction sqlTransaction;

        public static SQLiteTransaction trans
        {
            get
            {
                return sqlTransaction;
            }
            set
            {
                sqlTransaction = value;
            }
        }

        /// <summary>
        /// Read-only from outside. Only ConnectDB replaces it, and each call discards the previous
        /// connection object.
        /// </summary>
        static SQLiteConnection sqlConnection;

        public static SQLiteConnection conn
        {
            get
            {
                return sqlConnection;
            }
        }

        private static string dataBaseFile;
        public static string DataBaseFile
        {
            get
            {
                return dataBaseFile;
            }
            set
            {
                dataBaseFile = value;
            }
        }

        /// <summary>
        /// Returns false when Open throws. In that case conn holds the new unopened connection
        /// while sqlCommand keeps whatever value it had before.
        /// </summary>
        public static bool ConnectDB()
        {
            sqlConnection = new SQLiteConnection();
            SQLiteConnectionStringBuilder cnstr = new SQLiteConnectionStringBuilder();
            cnstr.DataSource = dataBaseFile;
            cnstr.Password = "YOUR_DATABASE_PASSWORD";
            conn.ConnectionString = cnstr.ToString();
            try
            {
                conn.Open();
                // The command is created only after a successful Open, so a true result guarantees
                // that cmd is bound to an open conn.
                sqlCommand = new System.Data.SQLite.SQLiteCommand(conn);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Creates the tables in DataBaseFile, the file that ConnectDB opens.
        /// </summary>
        public static void CreateDB()
        {
            // The local conn, cmd and trans shadow the static members, so building the schema
            // leaves the shared connection untouched. ConnectDB is still needed afterwards.
            SQLiteConnection conn = new SQLiteConnection();
            SQLiteConnectionStringBuilder cnstr = new SQLiteConnectionStringBuilder();
            cnstr.DataSource = dataBaseFile;
            cnstr.Password = "YOUR_DATABASE_PASSWORD";
            conn.ConnectionString = cnstr.ToString();

            conn.Open();

            System.Data.SQLite.SQLiteCommand cmd = new System.Data.SQLite.SQLiteCommand(conn);

            // All creates and inserts below run inside this one transaction, and nothing becomes
            // visible until Commit. The create statements are guarded with "if not exists", but
            // the inserts are not, so each call adds the seed rows again.
            SQLiteTransaction trans = conn.BeginTransaction();

            string sqlCommand;

            //------------------ZFC = ZhongFuChuli---------------------
            //id=行号
            //value= 要追加拼凑的值
            //end= 要追加拼凑的值
            //cs=出现的次数

            sqlCommand = "create table if not exists zfc(id INTEGER PRIMARY KEY AUTOINCREMENT,value blob, end blob,cs,bz blob)";
            cmd.CommandText = sqlCommand;
            cmd.ExecuteNonQuery();

            sqlCommand = "create index if not exists index_zfc on zfc(id,cs)";
            cmd.CommandText = sqlCommand;
            cmd.ExecuteNonQuery();

            //-----------------RZB = RenZhengBiao-------------------
            sqlCommand = "create table if not exists rzb(userid,ticks,jssj)";
            cmd.CommandText = sqlCommand;
            cmd.ExecuteNonQuery();

            sqlCommand = "create index if not exists index_rzb on rzb(userid,ticks,jssj)";
            cmd.CommandText = sqlCommand;
            cmd.ExecuteNonQuery();

            //-----------------PZB = PeiZhiBiao-----------------
            sqlCommand = "create table if not exists pzb(id INTEGER PRIMARY KEY AUTOINCREMENT,item,value blob)";
            cmd.CommandText = sqlCommand;
            cmd.ExecuteNonQuery();

            sqlCommand = "create index if not exists index_pzb on pzb(id,item)";
            cmd.CommandText = sqlCommand;
            cmd.ExecuteNonQuery();

            // Stored as an integer rather than a blob. ReadSettings reads it back with
            // Convert.ToInt32, whereas ReadInt32 would return 0 for it because the value is not a
            // byte[].
            sqlCommand = "insert into pzb values(null,'version',335)";
            cmd.CommandText = sqlCommand;
            cmd.ExecuteNonQuery();

            //安装日期（OADate），关于窗口据此计算试用天数
            cmd.CommandText = "insert into pzb values(null,'azrq',@value)";
            cmd.Parameters.AddWithValue("@value", BitConverter.GetBytes(DateTime.Now.ToOADate()));
            cmd.ExecuteNonQuery();

            //-----------------业务表-----------------
            //SPZLB = ShangPinZiLiaoBiao，sptm 为数值亲和，条码无论以文本或数字写入都能按数字比较
            cmd.CommandText = "create table if not exists spzlb(id INTEGER PRIMARY KEY AUTOINCREMENT,sptm NUMERIC,spmc,ggxh,dw,jj,sj,pp,pybm,ys,cm)";
            cmd.ExecuteNonQuery();

            //SPKCB = ShangPinKuCunBiao
            cmd.CommandText = "create table if not exists spkcb(id INTEGER PRIMARY KEY AUTOINCREMENT,spid,ckid,sl,je)";
            cmd.ExecuteNonQuery();

            //CKZLB = CangKuZiLiaoBiao
            cmd.CommandText = "create table if not exists ckzlb(id INTEGER PRIMARY KEY AUTOINCREMENT,ckmc)";
            cmd.ExecuteNonQuery();

            //YHMMB = YongHuMiMaBiao，qx 为 Operator.TranslateToAuts 读取的权限列表
            cmd.CommandText = "create table if not exists yhmmb(id INTEGER PRIMARY KEY AUTOINCREMENT,xm,mm,qx blob)";
            cmd.ExecuteNonQuery();

            //新库带一个仓库和一个拥有全部权限、密码为空的操作员
            cmd.CommandText = "insert into ckzlb(ckmc) values(@ckmc)";
            cmd.Parameters.AddWithValue("@ckmc", "总店");
            cmd.ExecuteNonQuery();

            cmd.CommandText = "insert into yhmmb(xm,mm,qx) values(@xm,@mm,@qx)";
            cmd.Parameters.AddWithValue("@xm", "管理员");
            cmd.Parameters.AddWithValue("@mm", "");
            cmd.Parameters.AddWithValue("@qx", Operator.TranslateToBytes(new List<string> { "销售订货单", "销售出库单", "POS销售", "商品库存", "销售退货单", "销售收款单" }));
            cmd.ExecuteNonQuery();

            // Commit publishes the whole schema at once. Dispose then closes this private
            // connection.
            trans.Commit();
            conn.Dispose();
        }

        public static void ClearTable(string tbName)
        {
            // The table name cannot be a SQL parameter, so the statement is assembled as text in
            // the shared builder.
            ClearStringBuider();
            StringBuilder.Append("delete from \"");
            // Quotes inside the name are doubled so that it stays one quoted identifier: a name
            // a"b becomes "a""b".
            StringBuilder.Append(tbName.Replace("\"", "\"\""));
            StringBuilder.Append("\"");

            cmd.CommandText = StringBuilder.ToString();
            cmd.ExecuteNonQuery();

            // sqlite_sequence keeps the AUTOINCREMENT counter of each table. Setting seq to 0
            // makes the next inserted id 1. For a table without AUTOINCREMENT no row matches and
            // nothing changes.
            cmd.CommandText = "update sqlite_sequence set seq = 0 where name = @name";
            cmd.Parameters.AddWithValue("@name", tbName);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Returns the value of the first pzb row whose item matches, or null when there is none.
        /// The value is a byte[] for blob rows and a number for rows such as "version".
        /// </summary>
        public static object QuerySettingsByName(string item)
        {
            cmd.CommandText = "select value from pzb where item = @item limit 1";
            cmd.Parameters.AddWithValue("@item", item);
            return cmd.ExecuteScalar();
        }

        /// <summary>
        /// Each item is read in its own try block. A missing or malformed value throws, for example
        /// when Encoding.GetString receives null, and that item is skipped while the others are
        /// still loaded.
        /// </summary>
        public static void ReadSettings()
        {
            // The reads share one transaction, stored in the static trans and committed at the
            // end.
            trans = conn.BeginTransaction();

            try
            {
                activeDataBase = Encoding.UTF8.GetString((byte[])QuerySettingsByName("hdsjkwj"));
            }
            catch
            {
            }

            try
            {
                backupDataFolder = Encoding.UTF8.GetString((byte[])QuerySettingsByName("bfsjkml"));
            }
            catch
            {
            }

            try
            {
                historyDataFolder = Encoding.UTF8.GetString((byte[])QuerySettingsByName("lnsjkml"));
            }
            catch
            {
            }

            try
            {
                stringRegInfo = Encoding.UTF8.GetString((byte[])QuerySettingsByName("zcm"));
            }
            catch
            {
            }

            try
            {
                // Convert.ToInt32 also accepts the long that SQLite returns for the integer seeded
                // by CreateDB.
                Version = Convert.ToInt32(QuerySettingsByName("version"));
            }
            catch
            {
            }

            try
            {
                // Entries are added to the existing settingsFiles. A key that is already present
                // makes Add throw; the catch swallows it, and the entries read before it stay.
                TranslateToSettingsFiles((byte[])QuerySettingsByName("wjbb"));
            }
            catch
            {
            }

            try
            {
                IpAccount = Encoding.UTF8.GetString((byte[])QuerySettingsByName("ipzh"));
            }
            catch
            {
            }

            try
            {
                IpPassword = Encoding.UTF8.GetString((byte[])QuerySettingsByName("ipmm"));
            }
            catch
            {
            }

            try
            {
                // Four bytes are read as an int and truncated to short: a stored 70000 becomes
                // 70000 − 65536 = 4464.
                Port = (short)BitConverter.ToInt32((byte[])QuerySettingsByName("dkh"), 0);
            }
            catch
            {
            }

            trans.Commit();
        }

        /// <summary>
        /// Returns 0 both when the item is missing and when its value is not a blob. A blob shorter
        /// than 4 bytes makes BitConverter throw.
        /// </summary>
        public static int ReadInt32(string name)
        {
            byte[] buffer = QuerySettingsByName(name) as byte[];

            if (buffer == null)
            {
                return 0;
            }
            return BitConverter.ToInt32(buffer, 0);
        }

        /// <summary>
        /// File-name-to-number map filled by TranslateToSettingsFiles. TranslateToByte writes the
        /// same layout back.
        /// </summary>
        public static Dictionary<string, float> settingsFiles;

        /// <summary>
        /// Layout: an Int32 count, then for each entry an Int32 byte length, that many UTF-8 bytes,
        /// and a Single. One entry "a" with 1.5 therefore takes 4 + 4 + 1 + 4 = 13 bytes.
        /// </summary>
        private static void TranslateToSettingsFiles(Byte[] buffer)
        {
            if (buffer == null)
            {
                return;
            }
            Int32 length;
            MemoryStream ms = new MemoryStream(buffer);
            BinaryReader br = new BinaryReader(ms);
            using (ms)
            using (br)
            {
                // A buffer that ends early makes the reader throw EndOfStreamException partway
                // through the loop. Entries already added stay in settingsFiles.
                length = br.ReadInt32();
                for (int i = 0; i < length; i++)
                {
                    int length2 = br.ReadInt32();
                    String refFileName = Encoding.UTF8.GetString(br.ReadBytes(length2));
                    settingsFiles.Add(refFileName, br.ReadSingle());
                }
            }
        }

        /// <summary>
        /// Produces the layout that TranslateToSettingsFiles reads. An empty dictionary yields just
        /// the 4-byte count 0.
        /// </summary>
        public static byte[] TranslateToByte(Dictionary<string, float> files)
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            bw.Write(files.Count);
            foreach (String refFileName in files.Keys)
            {
                byte[] buffer = Encoding.UTF8.GetBytes(refFileName);
                bw.Write(buffer.Length);
                bw.Write(buffer);
                bw.Write(files[refFileName]);
            }
            // Close flushes the writer into ms. MemoryStream.ToArray still returns the bytes after
            // the stream is closed.
            bw.Close();
            return ms.ToArray();
        }

        /// <summary>
        /// Checks with a count before choosing: 0 means insert a new row, otherwise update every
        /// row with that item. The string is stored as UTF-8 bytes, the form ReadSettings decodes.
        /// </summary>
        public static void WriteSettings(string item, string value)
        {
            byte[] buffer = Encoding.UTF8.GetBytes(value);
            cmd.CommandText = "select count(*) from pzb where item = @item";
            cmd.Parameters.AddWithValue("@item", item);
            object v = cmd.ExecuteScalar();
            if (Convert.ToInt32(v) == 0)
            {
                cmd.CommandText = "insert into pzb values(null,@item,@value)";
                cmd.Parameters.AddWithValue("@item", item);
                cmd.Parameters.AddWithValue("@value", buffer);
                cmd.ExecuteNonQuery();
            }
            else
            {
                cmd.CommandText = "update pzb set value = @value where item = @item";
                cmd.Parameters.AddWithValue("@item", item);
                cmd.Parameters.AddWithValue("@value", buffer);
                cmd.ExecuteNonQuery();
            }
        }

        public static void WriteSettings(string item, int value)
        {
            // Stored as 4 BitConverter bytes, the form that ReadInt32 and the Port read in
            // ReadSettings expect.
            byte[] buffer = BitConverter.GetBytes(value);
            cmd.CommandText = "select count(*) from pzb where item = @item";
            cmd.Parameters.AddWithValue("@item", item);
            object v = cmd.ExecuteScalar();
            if (Convert.ToInt32(v) == 0)
            {
                cmd.CommandText = "insert into pzb values(null,@item,@value)";
                cmd.Parameters.AddWithValue("@item", item);
                cmd.Parameters.AddWithValue("@value", buffer);
                cmd.ExecuteNonQuery();
            }
            else
            {
                cmd.CommandText = "update pzb set value = @value where item = @item";
                cmd.Parameters.AddWithValue("@item", item);
                cmd.Parameters.AddWithValue("@value", buffer);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The bytes are stored as given. Use this overload for values built by TranslateToByte,
        /// such as the "wjbb" entry.
        /// </summary>
        public static void WriteSettings(string item, byte[] value)
        {
            cmd.CommandText = "select count(*) from pzb where item = @item";
            cmd.Parameters.AddWithValue("@item", item);
            object v = cmd.ExecuteScalar();
            if (Convert.ToInt32(v) == 0)
            {
                cmd.CommandText = "insert into pzb values(null,@item,@value)";
                cmd.Parameters.AddWithValue("@item", item);
                cmd.Parameters.AddWithValue("@value", value);
                cmd.ExecuteNonQuery();
            }
            else
            {
                cmd.CommandText = "update pzb set value = @value where item = @item";
                cmd.Parameters.AddWithValue("@item", item);
                cmd.Parameters.AddWithValue("@value", value);
                cmd.ExecuteNonQuery();
            }
        }

        public static void WriteSettings(string item, bool value)
        {
            // BitConverter writes a bool as a single byte, 1 for true and 0 for false.
            byte[] buffer = BitConverter.GetBytes(value);
            cmd.CommandText = "select count(*) from pzb where item = @item";
            cmd.Parameters.AddWithValue("@item", item);
            object v = cmd.ExecuteScalar();
            if (Convert.ToInt32(v) == 0)
            {
                cmd.CommandText = "insert into pzb values(null,@item,@value)";
                cmd.Parameters.AddWithValue("@item", item);
                cmd.Parameters.AddWithValue("@value", buffer);
                cmd.ExecuteNonQuery();
            }
            else
            {
                cmd.CommandText = "update pzb set value = @value where item = @item";
                cmd.Parameters.AddWithValue("@item", item);
                cmd.Parameters.AddWithValue("@value", buffer);
                cmd.ExecuteNonQuery();
            }
        }

        protected internal static string GetDownloadUrl()
        {
            return "http://downloads.example/download/excelfzfwq/";
        }

        public static double ToDouble(object obj)
        {
            double reval = 0.0;
            if (obj == null)
            {
                return reval;
            }
            if (obj == DBNull.Value)
            {
                return reval;
            }
            if (obj is string)
            {
                double.TryParse(obj as string, out reval);
                return reval;
            }
            reval = Convert.ToDouble(obj);
            return reval;
        }

        /// <summary>
        /// Reports only the state that wininet returns; no request is sent.
        /// </summary>
        protected internal static bool CheckNetWork()
        {
            int connectionDescription = 0;
            return InternetGetConnectedState(out connectionDescription, 0);
        }

        /// <summary>
        /// A null s throws at Trim rather than returning 0.
        /// </summary>
        public static double ToDouble(string s)
        {
            double reval = 0.0;
            double.TryParse(s.Trim(), out reval);
            return reval;
        }

        /// <summary>
        /// Strings and numbers are handled differently. The string "12.5" fails int.TryParse and
        /// gives 0, while the double 12.5 goes through Convert.ToInt32, which rounds halves to
        /// even: 12.5 gives 12 and 13.5 gives 14. Values out of int range throw OverflowException.
        /// </summary>
        public static int ToInt32(object obj)
        {
            int reval = 0;
            if (obj == null)
            {
                return reval;
            }
            if (obj == DBNull.Value)
            {
                return reval;
            }
            if (obj is string)
            {
                int.TryParse(obj as string, out reval);
                return reval;
            }
            reval = Convert.ToInt32(obj);
            return reval;
        }

        /// <summary>
        /// Uses the same rules as ToInt32(object), with the Int64 range.
        /// </summary>
        public static Int64 ToInt64(object obj)
        {
            Int64 reval = 0;
            if (obj == null)
            {
                return reval;
            }
            if (obj == DBNull.Value)
            {
                return reval;
            }
            if (obj is string)
            {
                Int64.TryParse(obj as string, out reval);
                return reval;
            }
            reval = Convert.ToInt64(obj);
            return reval;
        }

        /// <summary>
        /// A null s throws at Trim. Text that is not an integer gives 0.
        /// </summary>
        public static int ToInt32(string s)
        {
            int reval = 0;
            int.TryParse(s.Trim(), out reval);
            return reval;
        }

        /// <summary>
        /// 主窗口当前活动的 MDI 子窗口
        /// </summary>
        public static Form TopForm
        {
            // Null when the main window has no active MDI child.
            get { return FMain.ActiveMdiChild; }
        }

        /// <summary>
        /// 激活已打开的 id 窗口，没有时返回 false
        /// </summary>
        public static bool BringMdiFormToFront(WindowId id)
        {
            foreach (Form form in FMain.MdiChildren)
            {
                // Only children derived from MdiChildForm are compared. The first one with a
                // matching Id is activated and the search stops there.
                if (form is MdiChildForm && ((MdiChildForm)form).Id == id)
                {
                    form.Activate();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 快捷输入法窗口上次关闭的位置：X 在高 16 位，Y 在低 16 位
        /// </summary>
        public static int InputHelperLocation { get; set; }

        /// <summary>
        /// 按各列最宽的文本设置列宽（第 0 列为行号列，不变）
        /// </summary>
        public static void GridAutoWidth(FlexCell.Grid grid)
        {
            // The Graphics object measures text in the grid's own device context and is disposed
            // when the loop ends.
            using (System.Drawing.Graphics g = grid.CreateGraphics())
            {
                for (int c = 1; c < grid.Cols; c++)
                {
                    int width = 0;
                    for (int r = 0; r < grid.Rows; r++)
                    {
                        // Every row, row 0 included, is measured in grid.Font, and 8 pixels of
                        // padding are added to each measurement.
                        width = Math.Max(width, (int)g.MeasureString(grid.Cell(r, c).Text, grid.Font).Width + 8);
                    }
                    grid.Column(c).Width = width;
                }
            }
        }

        /// <summary>
        /// The id from the most recent successful insert on the shared connection, cast from long
        /// to int. Read it right after the insert, before another insert changes it.
        /// </summary>
        public static int Last_Insert_RowID()
        {
            return (int)conn.LastInsertRowId;
        }

        /// <summary>
        /// 建库的日期（OADate 的 8 个字节），CreateDB 写入
        /// </summary>
        public static double InstallDate
        {
            // Throws when the azrq row is missing, because BitConverter rejects a null array.
            get { return BitConverter.ToDouble((byte[])QuerySettingsByName("azrq"), 0); }
        }

        /// <summary>
        /// 试用开始的日期，即建库的日期
        /// </summary>
        public static double TrialDate
        {
            get { return InstallDate; }
        }

        /// <summary>
        /// 注册码通过校验的次数。本程序不含注册码的校验，所以它始终是 0
        /// </summary>
        public static int CheckRegCodeTimes { get; private set; }

        /// <summary>
        /// 注册信息中的用户名：RegCode 注释所述的头与注册码之间的部分。"205abcdeXYZ" 给出 "abcde"
        /// </summary>
        protected internal static string RegName
        {
            get
            {
                try
                {
                    int headLength = int.Parse(stringRegInfo.Substring(0, 1));

                    int userLength = int.Parse(stringRegInfo.Substring(1, headLength));

                    return stringRegInfo.Substring(1 + headLength, userLength);
                }
                catch
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// 程序自己隐藏的字符串。这里不解码：原样返回所给的键
        /// </summary>
        public static string GetName(string key)
        {
            return key;
        }
    }
}
