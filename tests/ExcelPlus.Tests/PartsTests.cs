/*
 * Checks single parts of the program on their own: the binary layout of the database commands, SQL
 * parameter substitution, PKZIP key derivation, path and value helpers, goods grouping, one text
 * box, two painted panels and the user-id byte lists. Commands make a round trip through a
 * MemoryStream with Write and Read, and Read also checks that reading uses up every byte. Anything
 * that needs a window handle or the program's database runs on the program's UI thread through
 * App.Ui, so the one started program is shared with the other tests. Rows and tables the tests
 * create are deleted again before the call returns.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using ExcelPlus.Net;
using ExcelPlus.UserControls;
using FlexCell;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Encryption;
using Xunit;

namespace ExcelPlus.Tests
{
    public class PartsTests
    {
        /// <summary>
        /// Non-public instance members, for the fields and handlers the tests set or call by
        /// reflection.
        /// </summary>
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        static byte[] Write(IDBCommand command)
        {
            // The command writes its own Int32 type before its body, and Read expects to find that
            // type first.
            MemoryStream ms = new MemoryStream();
            command.WriteToStream(new BinaryWriter(ms));
            return ms.ToArray();
        }

        /// <summary>
        /// Reads the Int32 command type first, as CommandBase says the caller must.
        /// </summary>
        static T Read<T>(byte[] bytes, DBCommandType type) where T : IDBCommand, new()
        {
            BinaryReader br = new BinaryReader(new MemoryStream(bytes));
            // ReadFromStream reads only the body, so the type is consumed and checked here.
            Assert.Equal(type, (DBCommandType)br.ReadInt32());
            T command = new T();
            command.ReadFromStream(br);
            // Every written byte must be read back, so a reader that stops short fails here.
            Assert.Equal(bytes.Length, br.BaseStream.Position);
            return command;
        }

        [Fact]
        public void AddCommandRoundTripsColumnMajorAndRejectsCountsThatCannotFit()
        {
            // There are six column types but ValidLength is 5, so only the first five columns are
            // written and the trailing 99s never reach the stream.
            AddCommand add = new AddCommand { DataBaseName = "db", TableName = "表", ValidLength = 5 };
            add.ColumnTpye = new[] { DataType.Int32, DataType.Int64, DataType.Double, DataType.String, DataType.Blob, DataType.Int32 };
            // The second row holds values of the wrong kind or no value, to show what each column
            // type writes for them.
            add.Values = new object[,] { { 1, 5L, 1.5, "衣", new byte[] { 9 }, 99 }, { "2", DBNull.Value, null, null, null, 99 } };
            byte[] bytes = Write(add);

            BinaryReader br = new BinaryReader(new MemoryStream(bytes));
            br.ReadInt32();
            // Skips the type, the length-prefixed "db" (2 UTF-8 bytes) and "表" (3 bytes), and one
            // more Int32. The Int32s after that are the row count 2 and the column count 5, then
            // the columns one by one, each type followed by that column's row values: here Int32,
            // then 1 and 2.
            br.ReadBytes(4 + 2 + 4 + 3 + 4);
            Assert.Equal(new[] { 2, 5, (int)DataType.Int32, 1, 2, (int)DataType.Int64 }, Enumerable.Range(0, 6).Select(i => br.ReadInt32()));

            AddCommand back = Read<AddCommand>(bytes, DBCommandType.Insert);
            Assert.Equal("表", back.TableName);
            Assert.Null(back.Tag);
            Assert.True(add.ColumnTpye.Take(5).SequenceEqual(back.ColumnTpye));
            // A two-dimensional array enumerates row by row. The second row shows the conversions:
            // "2" becomes 2, DBNull and null become 0L and 0.0, a null string comes back null and
            // a null blob comes back as an empty array.
            Assert.Equal(new object[] { 1, 5L, 1.5, "衣", new byte[] { 9 }, 2, 0L, 0.0, null, new byte[0] }, back.Values.Cast<object>());

            // The 21 bytes up to the counts are the type, the two names and the Int32 after them;
            // with appends hand-made counts and cells to them.
            byte[] header = bytes.Take(4 + 4 + 2 + 4 + 3 + 4).ToArray();
            Func<int[], byte[]> with = ints => header.Concat(ints.SelectMany(BitConverter.GetBytes)).ToArray();
            // 1000 rows by 20 columns with one type value and no cells runs out of bytes, and so
            // does a one-cell Blob column whose length claims 100 bytes that are not there.
            Assert.Throws<EndOfStreamException>(() => Read<AddCommand>(with(new[] { 1000, 20, 0 }), DBCommandType.Insert));
            Assert.Throws<EndOfStreamException>(() => Read<AddCommand>(with(new[] { 1, 1, (int)DataType.Blob, 100 }), DBCommandType.Insert));
            // A negative row count is refused with InvalidDataException instead of running out of
            // stream.
            Assert.Throws<InvalidDataException>(() => Read<AddCommand>(with(new[] { -1, 1 }), DBCommandType.Insert));
        }

        [Fact]
        public void FKAndZKCommandsRoundTripTheirOwnFields()
        {
            // With no values, the body carries only the command's own extra fields.
            AddFKCommand fk = new AddFKCommand { ValidLength = 0, Values = new object[0, 0] };
            string[] names = { "dwid", "jbrid", "zhid", "ywlx", "xt" };
            for (int i = 0; i < names.Length; i++)
            {
                // These fields are private, so they are set and read by reflection; each gets a
                // distinct value from 1 to 5, so a swapped pair would show.
                typeof(AddFKCommand).GetField(names[i], Private).SetValue(fk, i + 1);
            }
            typeof(AddFKCommand).GetField("bz", Private).SetValue(fk, "备注");
            AddFKCommand fkBack = Read<AddFKCommand>(Write(fk), DBCommandType.Insert);
            Assert.Equal(new object[] { 1, 2, 3, 4, 5, "备注" }, names.Concat(new[] { "bz" }).Select(n => typeof(AddFKCommand).GetField(n, Private).GetValue(fkBack)));

            // The ZK command's fields are public, and it writes a different command type,
            // InsertZK.
            AddZKCommand zk = new AddZKCommand { ValidLength = 0, Values = new object[0, 0], jbrid = 1, dwid = 2, ckid = 3, yhje = 4.5, ywje = 5.5, bz = "z" };
            AddZKCommand zkBack = Read<AddZKCommand>(Write(zk), DBCommandType.InsertZK);
            Assert.Equal(new object[] { 1, 2, 3, 4.5, 5.5, "z" }, new object[] { zkBack.jbrid, zkBack.dwid, zkBack.ckid, zkBack.yhje, zkBack.ywje, zkBack.bz });
        }

        [Fact]
        public void CommandBaseStringsCountUtf8BytesAndEmptyComesBackNull()
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            // null and "" both write a zero length with no bytes after it.
            CommandBase.WriteString(null, bw);
            CommandBase.WriteString("", bw);
            CommandBase.WriteString("衣a", bw);
            // "衣a" has length 4: three UTF-8 bytes for the character plus one for 'a', so the
            // prefix counts bytes, not characters.
            Assert.Equal(new byte[] { 0, 0, 0, 0, 0, 0, 0, 0, 4, 0, 0, 0, 0xE8, 0xA1, 0xA3, (byte)'a' }, ms.ToArray());
            BinaryReader br = new BinaryReader(new MemoryStream(ms.ToArray()));
            // A zero length reads back as null, so an empty string does not survive the round
            // trip.
            Assert.Equal(new[] { null, null, "衣a" }, Enumerable.Range(0, 3).Select(i => CommandBase.ReadString(br)));
            // A length of 5 followed by a single byte throws instead of returning a short string.
            Assert.Throws<EndOfStreamException>(() => CommandBase.ReadString(new BinaryReader(new MemoryStream(new byte[] { 5, 0, 0, 0, 1 }))));
        }

        /// <summary>
        /// C's underlying value is 2, which is what MapParameters writes for it.
        /// </summary>
        enum Kind { A, B, C }

        [Fact]
        public void MapParametersQuotesStringsAndWritesEnumsAsInts()
        {
            SQLiteCommand command = new SQLiteCommand { CommandText = "select * from t where a = @a and b = @b and c = @c" };
            command.Parameters.Add(new Parameter { Name = "@a", Value = "O'Neil" });
            command.Parameters.Add(new Parameter { Name = "@b", Value = Kind.C });
            command.Parameters.Add(new Parameter { Name = "@c", Value = 5 });
            command.MapParameters();
            // The quote in O'Neil is doubled inside single quotes, the enum becomes its integer,
            // and the Int32 parameter stays as @c in the text.
            Assert.Equal("select * from t where a = 'O''Neil' and b = 2 and c = @c", command.CommandText);

            // A name inside a longer one, or inside a value put in before, is left alone.
            command.CommandText = "select * from t where a = @a and b = @ab";
            command.Parameters.Add(new Parameter { Name = "@a", Value = "x @ab" });
            command.Parameters.Add(new Parameter { Name = "@ab", Value = "y" });
            command.MapParameters();
            Assert.Equal("select * from t where a = 'x @ab' and b = 'y'", command.CommandText);
            command.CommandText = "select 1";
            // No parameter remains in the list at this point, not even @c, whose value was never
            // substituted.
            Assert.Empty(command.Parameters);
        }

        /// <summary>
        /// One byte of the reflected CRC-32 with polynomial 0xEDB88320, done bit by bit with no
        /// initial or final inversion, which is the step the PKZIP key update uses.
        /// </summary>
        static uint Crc(uint crc, byte b)
        {
            crc ^= b;
            for (int k = 0; k < 8; k++)
            {
                crc = (crc >> 1) ^ ((crc & 1) * 0xEDB88320u);
            }
            return crc;
        }

        [Fact]
        public void GenerateKeysGivesThePkzipKeysOfThePassword()
        {
            // Inverting before and after gives the standard CRC-32, so matching the check value
            // for "123456789" proves the helper before it builds the expected keys.
            uint check = Encoding.ASCII.GetBytes("123456789").Aggregate(0xFFFFFFFFu, Crc) ^ 0xFFFFFFFFu;
            Assert.Equal(0xCBF43926u, check);

            // The classic PKZIP starting keys are updated once per password byte: key0 by the CRC
            // step with the byte, key1 by adding key0's low byte, multiplying and adding 1 modulo
            // 2^32, and key2 by the CRC step with key1's top byte.
            uint k0 = 0x12345678, k1 = 0x23456789, k2 = 0x34567890;
            foreach (byte b in Encoding.ASCII.GetBytes("secret"))
            {
                k0 = Crc(k0, b);
                k1 = unchecked((k1 + (k0 & 0xFF)) * 134775813u + 1);
                k2 = Crc(k2, (byte)(k1 >> 24));
            }
            // GenerateKeys returns 12 bytes: the three keys in order, each in BitConverter's byte
            // order.
            byte[] expected = BitConverter.GetBytes(k0).Concat(BitConverter.GetBytes(k1)).Concat(BitConverter.GetBytes(k2)).ToArray();
            Assert.Equal(expected, PkzipClassic.GenerateKeys(Encoding.ASCII.GetBytes("secret")));
            Assert.Throws<ArgumentNullException>(() => PkzipClassic.GenerateKeys(null));
            // An empty password is rejected with ArgumentException, separately from null.
            Assert.Throws<ArgumentException>(() => PkzipClassic.GenerateKeys(new byte[0]));
        }

        [Fact]
        public void DropPathRootRemovesUncAndDriveRoots()
        {
            // A UNC root \\server\share is removed together with the separator after it; with
            // forward slashes and nothing after the share, the result is empty.
            Assert.Equal(@"dir\f.txt", WindowsPathUtils.DropPathRoot(@"\\server\share\dir\f.txt"));
            Assert.Equal("", WindowsPathUtils.DropPathRoot("//server/share"));
            // A drive root is removed with or without its backslash, while a path rooted only by a
            // leading backslash, or a relative path, comes back unchanged.
            Assert.Equal(@"x\y", WindowsPathUtils.DropPathRoot(@"C:\x\y"));
            Assert.Equal("x", WindowsPathUtils.DropPathRoot("C:x"));
            Assert.Equal(@"\dir\f", WindowsPathUtils.DropPathRoot(@"\dir\f"));
            Assert.Equal("dir/f", WindowsPathUtils.DropPathRoot("dir/f"));
        }

        [Fact]
        public void GroupMergesIdsAndSkipsBlankAndNonIntegerIds()
        {
            var groups = App.Ui(() =>
            {
                // Six rows by five columns; rows 1 to 5 fill columns 1 to 4 with an id and three
                // number cells.
                Grid grid = new Grid { Rows = 6, Cols = 5 };
                // Rows 2 and 3 have a blank id and a non-integer id and must be left out; row 4's
                // "a" and blank count as 0.
                string[][] rows = { new[] { "7", "2", "10", "1" }, new[] { "", "1", "1", "1" }, new[] { "x", "1", "1", "1" }, new[] { "8", "a", "4", "" }, new[] { "7", "3", "5", "0.5" } };
                for (int r = 0; r < rows.Length; r++)
                {
                    for (int c = 0; c < 4; c++)
                    {
                        grid.Cell(r + 1, c + 1).Text = rows[r][c];
                    }
                }
                // The grid is a control, so it is built and read on the UI thread, and only plain
                // numbers are copied out of it.
                return new GoodsGrouper().Group(1, 5, grid, 1, 2, 3, 4).ToDictionary(p => p.Key, p => new[] { p.Value.sl, p.Value.je, p.Value.zke });
            });
            Assert.Equal(new[] { 7, 8 }, groups.Keys.OrderBy(k => k));
            // Id 7 is in rows 1 and 5: 2+3 = 5, 10+5 = 15 and 1+0.5 = 1.5.
            Assert.Equal(new[] { 5, 15, 1.5 }, groups[7]);
            // Id 8 has sl "a" and a blank zke, both counted as 0, and je 4.
            Assert.Equal(new[] { 0, 4, 0.0 }, groups[8]);
        }

        [Fact]
        public void TextBoxLeavePutsBackTheRecordedTextWithoutRaisingTextChanged()
        {
            var seen = App.Ui(() =>
            {
                UCTextBox box = new UCTextBox { Text = "原" };
                box.Id = 1;
                int changes = 0;
                // The handler is subscribed after the first text is set, so that assignment is not
                // counted.
                box.TextChangedEvent += (s, e) => changes++;
                // The Leave handler is private, so the test calls it directly instead of moving
                // focus.
                MethodInfo leave = typeof(UCTextBox).GetMethod("textBox1_Leave", Private);
                box.Text = "改";
                leave.Invoke(box, new object[] { null, EventArgs.Empty });
                // Leave has put "原" back in place of the edit.
                string restored = box.Text;
                // With CancelValidateText set, Leave keeps the edit "留".
                box.CancelValidateText = true;
                box.Text = "留";
                leave.Invoke(box, new object[] { null, EventArgs.Empty });
                return Tuple.Create(restored, box.Text, changes);
            });
            // Two changes, one for each direct assignment; the restore on the first Leave raises
            // none.
            Assert.Equal(Tuple.Create("原", "留", 2), seen);
        }

        static Bitmap Paint(Control panel)
        {
            // The panel is disposed on return, while the bitmap outlives it and the caller
            // disposes it.
            using (panel)
            {
                panel.Size = new Size(400, 300);
                // The control needs a handle before DrawToBitmap can paint it.
                panel.CreateControl();
                Bitmap bitmap = new Bitmap(400, 300);
                panel.DrawToBitmap(bitmap, new Rectangle(0, 0, 400, 300));
                return bitmap;
            }
        }

        [Fact]
        public void PanelsPaintTheTitleBandAndGridLines()
        {
            // Title band SteelBlue from (18, 8), 364 wide and 30 high; the first row's rule at
            // y = 8 + 30 + 23 = 61 and the label cell's right divider at x = 18 + itemWidth.
            foreach (var panel in new[] { Tuple.Create((Func<Control>)(() => new AddClubPanel()), 80), Tuple.Create((Func<Control>)(() => new StylePanel()), 88) })
            {
                // Pixels are read on the UI thread and compared as ARGB integers, because Color
                // equality also compares names and GetPixel returns unnamed colors.
                int[] argb = App.Ui(() =>
                {
                    using (Bitmap b = Paint(panel.Item1()))
                    {
                        // In order: the band's top and bottom rows (y 8 and 37), the rows just
                        // outside it (7 and 38), a point on the first rule, the divider at 18 +
                        // itemWidth, and the pixel to its right.
                        return new[] { b.GetPixel(380, 8), b.GetPixel(380, 37), b.GetPixel(380, 7), b.GetPixel(380, 38), b.GetPixel(300, 61), b.GetPixel(18 + panel.Item2, 70), b.GetPixel(18 + panel.Item2 + 1, 70) }.Select(c => c.ToArgb()).ToArray();
                    }
                });
                Assert.Equal(new[] { Color.SteelBlue, Color.SteelBlue }.Select(c => c.ToArgb()), argb.Take(2));
                // Neither row outside the band, nor any line pixel, is SteelBlue.
                Assert.DoesNotContain(Color.SteelBlue.ToArgb(), argb.Skip(2));
                Assert.Equal(new[] { Color.OliveDrab.ToArgb(), Color.OliveDrab.ToArgb() }, new[] { argb[4], argb[5] });
                // The divider is only one pixel wide.
                Assert.NotEqual(Color.OliveDrab.ToArgb(), argb[6]);
            }
        }

        [Fact]
        public void InsConvertsValuesAndKeepsSettings()
        {
            // Strings are trimmed before parsing; anything unparsable, DBNull or null gives 0, and
            // 2.5 gives 2.
            Assert.Equal(new[] { 12, 7, 0, 0, 0, 2 }, new object[] { "12", " 7 ", "x", DBNull.Value, null, 2.5 }.Select(Ins.ToInt32));
            // The input is written with the current culture, as the parse expects, and the int 3
            // becomes 3.0.
            Assert.Equal(new[] { 1.5, 0, 0, 0, 3 }, new object[] { 1.5.ToString(), "x", DBNull.Value, null, 3 }.Select(Ins.ToDouble));
            Assert.Equal(7, Ins.ToInt32(" 7 "));

            // StringRegInfo is shared static state, so it is saved and put back after the two
            // checks.
            string saved = Ins.StringRegInfo;
            Ins.StringRegInfo = "205abcdeXYZ";
            Assert.Equal("XYZ", Ins.RegCode);
            Ins.StringRegInfo = null;
            // A null registration string gives an empty code, not null.
            Assert.Equal("", Ins.RegCode);
            Ins.StringRegInfo = saved;

            var files = new Dictionary<string, float> { { "a", 1.5f }, { "衣", 2f } };
            // One entry with a one-character key and a zero value makes 13 bytes.
            Assert.Equal(13, Ins.TranslateToByte(new Dictionary<string, float> { { "a", 0 } }).Length);
            var read = App.Ui(() =>
            {
                // settingsFiles is emptied first so that only what ReadSettings loads from the
                // wjbb row gets compared, and it is copied before it is cleared again.
                Ins.settingsFiles.Clear();
                Ins.WriteSettings("wjbb", Ins.TranslateToByte(files));
                Ins.ReadSettings();
                var back = new Dictionary<string, float>(Ins.settingsFiles);
                // The rows are deleted so these settings do not carry into later tests on the same
                // database.
                Ins.cmd.CommandText = "delete from pzb where item = 'wjbb'";
                Ins.cmd.ExecuteNonQuery();
                Ins.settingsFiles.Clear();

                Ins.WriteSettings("partsint", 1);
                // A second write to the same item replaces the first, and an item never written
                // reads as 0.
                Ins.WriteSettings("partsint", 40000);
                int number = Ins.ReadInt32("partsint");
                int missing = Ins.ReadInt32("partsmissing");
                Ins.cmd.CommandText = "delete from pzb where item = 'partsint'";
                Ins.cmd.ExecuteNonQuery();

                Ins.cmd.CommandText = "create table partsscratch(id INTEGER PRIMARY KEY AUTOINCREMENT, v)";
                Ins.cmd.ExecuteNonQuery();
                Ins.cmd.CommandText = "insert into partsscratch(v) values(1); insert into partsscratch(v) values(2)";
                Ins.cmd.ExecuteNonQuery();
                // ClearTable empties the table and resets its counter: the next insert gets id 1
                // even though ids 1 and 2 were already used.
                Ins.ClearTable("partsscratch");
                Ins.cmd.CommandText = "select count(*) from partsscratch";
                long left = (long)Ins.cmd.ExecuteScalar();
                Ins.cmd.CommandText = "insert into partsscratch(v) values(3)";
                Ins.cmd.ExecuteNonQuery();
                int id = Ins.Last_Insert_RowID();
                Ins.cmd.CommandText = "drop table partsscratch";
                Ins.cmd.ExecuteNonQuery();
                return Tuple.Create(back, number, missing, left, id);
            });
            Assert.Equal(files, read.Item1);
            Assert.Equal(Tuple.Create(40000, 0, 0L, 1), Tuple.Create(read.Item2, read.Item3, read.Item4, read.Item5));
        }

        [Fact]
        public void UserIdBytesAreLowByteFirstAndRemoveCutsOneId()
        {
            byte[] bytes = UserManager.IdsToBytes(new List<short> { 1, 258, 900 });
            // Each id takes two bytes, low byte first: 258 is 02 01 and 900 is 0x84 03.
            Assert.Equal(new byte[] { 1, 0, 2, 1, 0x84, 3 }, bytes);
            Assert.Equal(new short[] { 1, 900 }, UserManager.BytesToIds(UserManager.RemoveUserId(bytes, 258)));
            // An id that is not in the list returns the same array instance, not a copy.
            Assert.Same(bytes, UserManager.RemoveUserId(bytes, 5));
            // 0x9C40 is 40000, which as a short is -25536; the odd trailing byte 7 is dropped.
            Assert.Equal(new short[] { -25536 }, UserManager.BytesToIds(new byte[] { 0x40, 0x9C, 7 }));
        }
    }
}
