/*
 * Drives the running program's terminal server the way shop terminals do, over loopback TCP to
 * port 8686, and checks check-in, upload relay and acknowledgement, instructions, remote SQL, log
 * expiry and frame length parsing. The constructor makes sure the program has started and writes
 * the account and password into its settings, so each Terminal checks in against known values.
 * Each Terminal reads frames on its own thread into a queue and acknowledges relayed uploads as
 * they arrive, and tests pull out the frames they want with Next. Database effects are checked
 * with Query on the UI thread and log lines with Logged, often inside App.WaitFor because the
 * server works on its own threads.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Threading;
using DrameLio.Net;
using ExcelPlus.Net;
using Xunit;

namespace ExcelPlus.Tests
{
    /// <summary>
    /// The terminal server, driven over loopback TCP as a shop terminal drives it.
    /// </summary>
    public class ServerTests
    {
        /// <summary>
        /// The constructor writes these into the ipzh and ipmm settings, and CheckIn sends them as
        /// the account and password.
        /// </summary>
        const string Account = "zd01", Password = "mm8686";
        /// <summary>
        /// Starts at the current time so that timestamps differ from any already recorded, because
        /// the server treats a repeated user id and timestamp as a repeated upload.
        /// </summary>
        static long stamp = DateTime.Now.Ticks;

        public ServerTests()
        {
            // Reading Main starts the program once for the whole run.
            _ = App.Main;
            // ReadSettings after the writes makes the server compare check-ins against these
            // values.
            App.Ui(() => { Ins.WriteSettings("ipzh", Account); Ins.WriteSettings("ipmm", Password); Ins.ReadSettings(); });
        }

        static long NewStamp() => Interlocked.Increment(ref stamp);

        static byte[] Frame(DatagramTypeEnum type, short from, long ticks, byte[] body, UnknownTypeEnum unknown = 0)
        {
            // unknown carries the command kind for RawDBCommand frames and stays 0 for the others.
            return new Datagram { DatagramType = type, UserBrandId = from, Timestamp = ticks, Data = body, UnknowType = unknown }.GetBytes();
        }

        static T Query<T>(string sql, params object[] values)
        {
            // Runs on the UI thread, which owns Ins.cmd; the values bind as @p0, @p1 and so on.
            return App.Ui(() =>
            {
                Ins.cmd.CommandText = sql;
                for (int i = 0; i < values.Length; i++) Ins.cmd.Parameters.AddWithValue("@p" + i, values[i]);
                return (T)Ins.cmd.ExecuteScalar();
            });
        }

        /// <summary>
        /// Matches only the end of each log line.
        /// </summary>
        static bool Logged(string text) => App.Log().Any(l => l.EndsWith(text));

        /// <summary>
        /// The form keeps the server in a private field.
        /// </summary>
        static TerminalServer Server => (TerminalServer)typeof(frmMain).GetField("server", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(App.Main);

        /// <summary>A shop terminal: it keeps reading, and acknowledges every relayed packet it gets.</summary>
        sealed class Terminal : IDisposable
        {
            /// <summary>
            /// Queued once reading stops; it is compared by reference, so no frame read from the
            /// socket can be taken for it.
            /// </summary>
            static readonly byte[] Closed = new byte[0];
            readonly TcpClient tcp = new TcpClient();
            readonly NetworkStream stream;
            readonly BlockingCollection<byte[]> frames = new BlockingCollection<byte[]>();
            public readonly short Id;

            public Terminal(short id)
            {
                Id = id;
                tcp.Connect(IPAddress.Loopback, 8686);
                stream = tcp.GetStream();
                // Reading starts at once so that acknowledgements go out even while the test is
                // not reading.
                new Thread(ReadLoop) { IsBackground = true }.Start();
            }

            public IPEndPoint EndPoint => (IPEndPoint)tcp.Client.LocalEndPoint;

            public void Send(byte[] frame)
            {
                // The read thread also sends acknowledgements, so writes to the stream are
                // serialized to keep frames from interleaving.
                lock (stream) stream.Write(frame, 0, frame.Length);
            }

            public void CheckIn(string password = Password, short? id = null)
            {
                // The body is account.password.id, and passing id lets the claimed id differ from
                // the header's UserBrandId.
                Send(new Datagram(Account + "." + password + "." + (id ?? Id)) { DatagramType = DatagramTypeEnum.CheckIn, UserBrandId = Id }.GetBytes());
            }

            bool Fill(byte[] buffer, int offset)
            {
                // Loops because one Read can return fewer bytes than asked for; returns false when
                // the server closes the connection before the buffer is full.
                for (int n; offset < buffer.Length; offset += n)
                {
                    if ((n = stream.Read(buffer, offset, buffer.Length - offset)) == 0) return false;
                }
                return true;
            }

            void ReadLoop()
            {
                try
                {
                    for (byte[] head = new byte[32]; Fill(head, 0); head = new byte[32])
                    {
                        // The 32-byte header holds the length of the whole frame, header included,
                        // so the header is copied in and only the rest is read.
                        byte[] frame = new byte[Datagram.ReadDatagramLength(head)];
                        Buffer.BlockCopy(head, 0, frame, 0, 32);
                        if (!Fill(frame, 32)) break;
                        DatagramTypeEnum type = Datagram.GetDatagramType(frame);
                        if (type == DatagramTypeEnum.Upload || type == DatagramTypeEnum.Upload2)
                        {
                            // Acknowledges a relayed upload the way the server acknowledges one:
                            // same timestamp, and the frame's length as an Int32 body.
                            Send(Frame(DatagramTypeEnum.Ack, Id, Datagram.GetTimestamp(frame), BitConverter.GetBytes(frame.Length)));
                        }
                        // Every frame is queued, uploads included, so tests can still see what was
                        // relayed.
                        frames.Add(frame);
                    }
                }
                catch (Exception)
                {
                }
                // A closed or reset socket ends the loop either way, and this marker lets Read
                // return null at once instead of timing out.
                frames.Add(Closed);
            }

            /// <summary>The next frame, or null once the server has closed the connection.</summary>
            public byte[] Read()
            {
                byte[] frame;
                // Fails the test after 20 seconds without a frame.
                Assert.True(frames.TryTake(out frame, 20000), "no frame from the server");
                return frame == Closed ? null : frame;
            }

            public byte[] Next(Func<byte[], bool> wanted)
            {
                while (true)
                {
                    // Frames that do not match are dropped, and a closed connection fails the
                    // test.
                    byte[] frame = Read();
                    Assert.NotNull(frame);
                    if (wanted(frame)) return frame;
                }
            }

            /// <summary>
            /// The server's acknowledgement of the upload that carried these ticks.
            /// </summary>
            public byte[] AckOf(long ticks) => Next(f => Datagram.GetDatagramType(f) == DatagramTypeEnum.Ack && Datagram.GetTimestamp(f) == ticks);

            public void Dispose() => tcp.Close();
        }

        [Fact]
        public void CheckInIsAllowedWithTheSettingsAccountAndBlockedOtherwise()
        {
            using (Terminal t = new Terminal(1))
            {
                t.CheckIn();
                // The first frame after a good check-in is the server's CheckIn reply.
                byte[] reply = t.Next(f => true);
                Assert.Equal(DatagramTypeEnum.CheckIn, Datagram.GetDatagramType(reply));
                Assert.Equal(APTypeEnum.Server, Datagram.GetAPType(reply));
                // EndPoint is the terminal's local end, which is the address the server logs for
                // it.
                App.WaitFor(() => Logged(t.EndPoint + " 允许接入"));
            }
            // A wrong password, and a right password with a claimed id of 99, each make the server
            // close the connection and log a block.
            foreach (Action<Terminal> wrong in new Action<Terminal>[] { t => t.CheckIn("bad"), t => t.CheckIn(Password, 99) })
            {
                using (Terminal t = new Terminal(1))
                {
                    wrong(t);
                    Assert.Null(t.Read());
                    App.WaitFor(() => Logged(t.EndPoint + " 已被阻止"));
                    Assert.False(Logged(t.EndPoint + " 允许接入"));
                }
            }
        }

        [Fact]
        public void UploadIsAckedStoredRelayedAndDeletedOnceEveryTerminalAcks()
        {
            // User 2 must exist so that the server keeps the upload for it.
            if (!UserManager.Users.ContainsId(2)) UserManager.AddUser(2, "分店");
            using (Terminal a = new Terminal(1))
            using (Terminal b = new Terminal(2))
            {
                a.CheckIn();
                a.Next(f => Datagram.GetDatagramType(f) == DatagramTypeEnum.CheckIn);
                long ticks = NewStamp();
                byte[] upload = Frame(DatagramTypeEnum.Upload, 1, ticks, Encoding.UTF8.GetBytes("销售单 1"));
                a.Send(upload);

                // The server acknowledges with the upload's whole length in the body, right after
                // the 32-byte header.
                byte[] ack = a.AckOf(ticks);
                Assert.Equal(APTypeEnum.Server, Datagram.GetAPType(ack));
                Assert.Equal(upload.Length, BitConverter.ToInt32(ack, 32));
                // The server also relays the upload back to its sender, whose read thread
                // acknowledges it.
                a.Next(f => f.SequenceEqual(upload));

                // Terminal 1 has acked; terminal 2 has not checked in, so the row waits for it alone.
                App.WaitFor(() => Query<byte[]>("select end from zfc where value = @p0", upload)?.SequenceEqual(new byte[] { 2, 0 }) == true);

                // The row's end column held 2 0, user 2 written low byte first as UserManager
                // writes ids; once terminal 2 checks in and its read thread acknowledges the
                // stored upload, the row is deleted.
                b.CheckIn();
                b.Next(f => f.SequenceEqual(upload));
                App.WaitFor(() => Query<long>("select count(*) from zfc where value = @p0", upload) == 0);
            }
        }

        [Fact]
        public void UploadWithAWrongLengthIsDroppedAndARepeatedOneIsAckedButStoredOnce()
        {
            using (Terminal t = new Terminal(1))
            {
                long bad = NewStamp(), twice = NewStamp(), last = NewStamp();
                // An eight-byte body whose length field then claims four bytes more than the frame
                // has.
                byte[] wrong = Frame(DatagramTypeEnum.Upload2, 1, bad, new byte[8]);
                // The length field is the header's first Int32.
                BitConverter.GetBytes(wrong.Length + 4).CopyTo(wrong, 0);
                // The engine frames by the length field, so only a direct call can hand over such a packet.
                typeof(TerminalServer).GetMethod("OnMessageReceived", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Server, new object[] { t.EndPoint, wrong });

                byte[] upload = Frame(DatagramTypeEnum.Upload2, 1, twice, new byte[] { 1, 2, 3 });
                byte[] next = Frame(DatagramTypeEnum.Upload2, 1, last, new byte[] { 4 });
                // The same upload twice, with the same timestamp, and then a different one.
                t.Send(upload);
                t.Send(upload);
                t.Send(next);
                // Each of the three is acknowledged in turn, the repeat as well; the first
                // acknowledgement is for twice, so the bad frame got none.
                foreach (long ticks in new[] { twice, twice, last })
                {
                    byte[] ack = t.Next(f => true);
                    Assert.Equal(DatagramTypeEnum.Ack, Datagram.GetDatagramType(ack));
                    Assert.Equal(ticks, Datagram.GetTimestamp(ack));
                }

                // Rows go in in order: once the last upload is stored, a second copy would be too.
                App.WaitFor(() => Query<long>("select count(*) from zfc where value = @p0", next) == 1);
                Assert.Equal(1L, Query<long>("select count(*) from zfc where value = @p0", upload));
                // The repeated upload is logged only once under user 1 and its ticks, and the bad
                // frame left no log row.
                Assert.Equal(1L, Query<long>("select count(*) from rzb where userid = 1 and ticks = @p0", twice));
                Assert.Equal(0L, Query<long>("select count(*) from rzb where userid = 1 and ticks = @p0", bad));
            }
        }

        [Fact]
        public void InstructionsBackUpTheDatabaseAndReachShutDown()
        {
            // A fresh backup folder inside the run folder, so the single file that appears there
            // is this test's backup.
            string folder = Path.Combine(App.Folder, "backup-" + Guid.NewGuid().ToString("N"));
            string before = Ins.BackupDataFolder;
            App.Ui(() => { Ins.WriteSettings("bfsjkml", folder); Ins.ReadSettings(); });
            // The test sees the shutdown instruction arrive as "ShutDown" on the console, so
            // console output is captured, synchronized because the server writes from its own
            // threads.
            TextWriter console = Console.Out;
            StringWriter captured = new StringWriter();
            try
            {
                Console.SetOut(TextWriter.Synchronized(captured));
                // A terminal that has not checked in is closed, and its instruction is not carried out.
                using (Terminal stranger = new Terminal(1))
                {
                    stranger.Send(new Datagram("关机") { DatagramType = DatagramTypeEnum.Instruction, UserBrandId = 1 }.GetBytes());
                    // An instruction from a terminal that never checked in gets its connection
                    // closed.
                    Assert.Null(stranger.Read());
                    App.WaitFor(() => Logged(stranger.EndPoint + " 已被阻止"));
                    Assert.DoesNotContain("ShutDown", captured.ToString());
                }

                using (Terminal t = new Terminal(1))
                {
                    t.CheckIn();
                    t.Next(f => Datagram.GetDatagramType(f) == DatagramTypeEnum.CheckIn);
                    t.Send(new Datagram("结转前备份") { DatagramType = DatagramTypeEnum.Instruction, UserBrandId = 1 }.GetBytes());
                    // The backup instruction writes one file into the folder named by the bfsjkml
                    // setting.
                    App.WaitFor(() => Directory.Exists(folder) && Directory.GetFiles(folder).Length == 1);
                    string copy = Directory.GetFiles(folder)[0];
                    App.WaitFor(() => Logged("备份到 " + copy));
                    // The copy must hold data.
                    Assert.True(new FileInfo(copy).Length > 0);

                    t.Send(new Datagram("关机") { DatagramType = DatagramTypeEnum.Instruction, UserBrandId = 1 }.GetBytes());
                    App.WaitFor(() => captured.ToString().Contains("ShutDown"));
                }
            }
            finally
            {
                // The console and the earlier backup folder are put back even when an assertion
                // fails.
                Console.SetOut(console);
                if (before != null) App.Ui(() => { Ins.WriteSettings("bfsjkml", before); Ins.ReadSettings(); });
            }
            // The server still accepts connections after the shutdown instruction; Connect would
            // throw if it did not.
            using (TcpClient still = new TcpClient())
            {
                still.Connect(IPAddress.Loopback, 8686);
            }
        }

        [Fact]
        public void RemoteSqlRunsTransactionsCommandsScalarsAndReaders()
        {
            BinaryFormatter bf = new BinaryFormatter();
            // An ExecuteScalar command, used to check that a stranger gets no answer.
            Func<string, byte[]> scalar = sql =>
            {
                MemoryStream ms = new MemoryStream();
                bf.Serialize(ms, new ListParameters { CommandText = sql });
                return Frame(DatagramTypeEnum.RawDBCommand, 1, NewStamp(), ms.ToArray(), UnknownTypeEnum.ExecuteScalar);
            };
            // A terminal that has not checked in is closed, and gets no answer.
            using (Terminal stranger = new Terminal(1))
            {
                stranger.Send(scalar("select count(*) from yhmmb"));
                Assert.Null(stranger.Read());
                App.WaitFor(() => Logged(stranger.EndPoint + " 已被阻止"));
            }
            // The server reads no other type from a command's bytes.
            MemoryStream other = new MemoryStream();
            bf.Serialize(other, new System.Collections.Generic.List<string> { "select 1" });
            other.Position = 0;
            // The server's own formatter, read from its private field bf.
            BinaryFormatter server = (BinaryFormatter)typeof(TerminalServer).GetField("bf", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Server);
            Assert.Throws<SerializationException>(() => server.Deserialize(other));

            using (Terminal t = new Terminal(1))
            {
                t.CheckIn();
                t.Next(f => Datagram.GetDatagramType(f) == DatagramTypeEnum.CheckIn);
                // Sends one RawDBCommand of the given kind and returns the reply body; with sql
                // null no body is sent, as for the transaction kinds.
                Func<UnknownTypeEnum, string, object[], byte[]> run = (kind, sql, values) =>
                {
                    byte[] body = null;
                    if (sql != null)
                    {
                        ListParameters list = new ListParameters { CommandText = sql };
                        // Parameters are named @v0, @v1 and so on, in the order of the values.
                        for (int i = 0; i < values.Length; i++) list.Add(new Parameter { Name = "@v" + i, Value = values[i] });
                        MemoryStream ms = new MemoryStream();
                        bf.Serialize(ms, list);
                        body = ms.ToArray();
                    }
                    t.Send(Frame(DatagramTypeEnum.RawDBCommand, 1, NewStamp(), body, kind));
                    // Uploads waiting for terminal 1 may come in between once it has checked in.
                    byte[] reply = t.Next(f => Datagram.GetDatagramType(f) == DatagramTypeEnum.RawDBCommand);
                    // The reply body starts after the 32-byte header.
                    return reply.Skip(32).ToArray();
                };
                Func<byte[], object> read = b => bf.Deserialize(new MemoryStream(b));
                // A fresh key marks this test's rows in the temp table, which lasts as long as the
                // server's connection.
                string key = Guid.NewGuid().ToString("N");

                // Begin and commit each answer with an Int32 0, and the insert answers with the 2
                // rows it changed.
                Assert.Equal(0, BitConverter.ToInt32(run(UnknownTypeEnum.BeginTransaction, null, null), 0));
                run(UnknownTypeEnum.ExecuteNonQuery, "create temp table if not exists remote(a, b)", new object[0]);
                byte[] rows = run(UnknownTypeEnum.ExecuteNonQuery, "insert into remote values(@v0, @v1), (@v0, @v2)", new object[] { key, "甲", "乙" });
                Assert.Equal(2, BitConverter.ToInt32(rows, 0));
                Assert.Equal(0, BitConverter.ToInt32(run(UnknownTypeEnum.CommitTransaction, null, null), 0));
                // AutoCommit being back on shows that the commit ended the transaction.
                Assert.True(App.Ui(() => Ins.conn.AutoCommit));

                // DBNull binds as SQL NULL, so "@v1 is null" holds; the scalar comes back wrapped
                // in ObjectValue, with count(*) as a long.
                ObjectValue count = (ObjectValue)read(run(UnknownTypeEnum.ExecuteScalar, "select count(*) from remote where a = @v0 and @v1 is null", new object[] { key, DBNull.Value }));
                Assert.Equal(2L, count.Value);
                // ExecuteReader gives a RawData whose rows follow the select's column order, b
                // then a, sorted by b descending.
                RawData data = (RawData)read(run(UnknownTypeEnum.ExecuteReader, "select b, a from remote where a = @v0 order by b desc", new object[] { key }));
                Assert.Equal(new[] { "甲", "乙" }, data.Values.Select(r => (string)r[0]));
                Assert.All(data.Values, r => Assert.Equal(key, r[1]));
                // A query that finds no rows answers with an empty body.
                Assert.Empty(run(UnknownTypeEnum.ExecuteReader, "select b from remote where a = @v0", new object[] { "none" }));
            }
        }

        [Fact]
        public void ClearExpiredLogsDeletesRowsOlderThan180Days()
        {
            // Two rows past the 180-day limit and one inside it, all under user 77 with one fresh
            // ticks value.
            long old = DateTime.Now.AddDays(-181).Ticks, recent = DateTime.Now.AddDays(-179).Ticks;
            long mark = NewStamp();
            App.Ui(() =>
            {
                foreach (long jssj in new[] { old, old - 1, recent })
                {
                    Ins.cmd.CommandText = "insert into rzb values(77, @t, @j)";
                    Ins.cmd.Parameters.AddWithValue("@t", mark);
                    Ins.cmd.Parameters.AddWithValue("@j", jssj);
                    Ins.cmd.ExecuteNonQuery();
                }
            });
            // Counted over the whole table before clearing, so it matches the number the server
            // logs, expired rows from other tests included.
            long expired = Query<long>("select count(*) from rzb where jssj < @p0", DateTime.Now.AddDays(-180).Ticks);

            Server.ClearExpiredLogs();

            // Only the recent row is left.
            Assert.Equal(recent, Query<long>("select jssj from rzb where userid = 77 and ticks = @p0", mark));
            Assert.Equal(1L, Query<long>("select count(*) from rzb where userid = 77 and ticks = @p0", mark));
            App.WaitFor(() => Logged("清除过期的日志记录 " + expired));
        }

        [Fact]
        public void FramesShorterThanTheHeaderAreRejectedAndOverlongLengthsTrimmed()
        {
            DatagramContractHelper helper = new DatagramContractHelper();
            byte[] header = new byte[32];
            // A length of 31 is shorter than the header itself.
            BitConverter.GetBytes(31).CopyTo(header, 0);
            Assert.Throws<InvalidDataException>(() => helper.ParseMessageBodyLength(header));
            Assert.Throws<InvalidDataException>(() => new Datagram(header));
            BitConverter.GetBytes(32).CopyTo(header, 0);
            // A length of exactly 32 means an empty body.
            Assert.Equal(0, helper.ParseMessageBodyLength(header));

            byte[] frame = Frame(DatagramTypeEnum.Upload, 3, 5, Encoding.ASCII.GetBytes("abcdefghij"));
            Assert.Equal(10, helper.ParseMessageBodyLength(frame));
            // 38 bytes where the length field says 42: the Datagram keeps the 6 body bytes that
            // are present and still reads the header fields.
            Datagram cut = new Datagram(frame.Take(38).ToArray());
            Assert.Equal("abcdef", cut.GetDataAsString());
            Assert.Equal(3, cut.UserBrandId);
            Assert.Equal(5L, cut.Timestamp);
        }
    }
}
