/*
 * Runs a TCP server that relays datagrams between terminals and a local database, and every
 * database access it makes runs on the main form's thread through Ins.FMain.Invoke using the
 * shared Ins.cmd. A login thread first fetches the terminal list over HTTP, then starts the
 * engine, a send thread and a receive thread, and purges old log rows. Incoming uploads are
 * acknowledged, checked for duplicates against table rzb, queued in ReceivedQueue and written into
 * table zfc by the receive loop. The send loop walks zfc, posts each row to its listed terminals
 * and waits for their Ack packets through SentPackets. The two loops hand off through SendSignal,
 * ReceiveSignal and the shared SendState flags, and both exit once SendState.EngineDisposed is
 * set.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.IO;
using System.Threading;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using StriveEngine;
using StriveEngine.Tcp.Server;
using ExcelPlus;
using ExcelPlus.Net;
using FlexCell;
using StriveEngine.Core;
using HaierLib;
using Microsoft.VisualBasic;

namespace DrameLio.Net
{
    //终端服务器类
    class TerminalServer //180615 server
    {
        /// <summary>
        /// Both counters are only incremented: SentCount for each packet posted to a terminal,
        /// ReceivedCount for each upload that is new and gets queued.
        /// </summary>
        public static long SentCount = 0; //统计发送的包数
        public static long ReceivedCount = 0; //统计接收的包数
        /// <summary>
        /// Holds the timestamp and byte size of the last packet posted to each terminal in the
        /// current batch. An entry is removed only when an Ack with the same pair arrives, so keys
        /// still present after the wait belong to terminals that did not confirm.
        /// </summary>
        public static Dictionary<short, SentPacketInfo> SentPackets = new Dictionary<short, SentPacketInfo>(); //已发送数据集，Key为终端编号，Value为时间戳和大小
        /// <summary>
        /// OnMessageReceived fills this queue with new uploads and ReceiveLoop drains it; both
        /// sides lock it around Enqueue and Dequeue.
        /// </summary>
        public static Queue<byte[]> ReceivedQueue = new Queue<byte[]>(); //收到的数据队列
        public Thread LoginThread;
        public Thread SendThread; //负责发送数据的线程
        public Thread ReceiveThread; //负责接收数据的线程
        public static ITcpServerEngine TcpServer;
        /// <summary>
        /// This is an auto-reset event, so each Set releases one WaitOne in SendLoop. It is set on
        /// a successful check-in, when a batch is fully acknowledged, after ReceiveLoop stores new
        /// rows, and on engine disposal.
        /// </summary>
        public static AutoResetEvent SendSignal = new AutoResetEvent(false);
        /// <summary>
        /// This is a manual-reset event: it stays set until ReceiveLoop resets it just before
        /// draining the queue, so an upload enqueued during the drain still wakes the next pass.
        /// </summary>
        public static ManualResetEvent ReceiveSignal = new ManualResetEvent(false);
        public List<IPEndPoint> IpList = new List<IPEndPoint>(); //IP列表
        DateTime dt;

        /// <summary>
        /// These are reusable buffers for ProcessRawDBCommand: ms holds the request payload and ms2
        /// the serialized reply. Each is rewound and truncated before use.
        /// </summary>
        MemoryStream ms2 = new MemoryStream();
        MemoryStream ms = new MemoryStream();
        /// <summary>
        /// The formatter deserializes incoming ListParameters and serializes ObjectValue and
        /// RawData replies, with type resolution handed to ListParametersBinder.
        /// </summary>
        BinaryFormatter bf = new BinaryFormatter() { Binder = new ListParametersBinder() };

        public TerminalServer()
        {
            // Login and engine start run on LoginThread, so the constructor returns at once.
            LoginThread = new Thread(new ThreadStart(Run));
            LoginThread.Start();
        }

        public void Run()
        {
            Ins.Log("正在登录");

            // The steps run in order: the engine and loops start only after Login succeeds, and
            // ClearExpiredLogs runs after the engine is up.
            if (!Login())
            {
                Ins.Log("登录失败");
                return;
            }

            Ins.Log("登录成功");

            StartEngine();
            ClearExpiredLogs();
        }

        public void Stop()
        {
            // Does nothing when StartEngine has not yet created the engine.
            if (TcpServer!=null)
                 TcpServer.DisposeAsyn();
  
        }

        void StartEngine()
        {
          
            {
                try
                {
                    // The engine listens on Ins.Port, which Login's fallback may have replaced,
                    // and splits the stream into datagrams with DatagramContractHelper.
                    TcpServer = NetworkEngineFactory.CreateStreamTcpServerEngine(Ins.Port, new DatagramContractHelper());

                    TcpServer.ClientConnected += OnClientConnected;
                    TcpServer.ClientDisconnected += OnClientDisconnected;
                    TcpServer.MessageReceived += OnMessageReceived;
                    TcpServer.EngineDisposed += OnEngineDisposed;
                    TcpServer.AsynMessageQueueEnabled = true;
                    // There is no engine-side cap on datagram size; ExecuteReader replies carry a
                    // whole serialized result set.
                    TcpServer.MaxMessageSize = int.MaxValue;
                    TcpServer.Initialize();
                    // Both loops run as background threads, so they do not keep the process alive.
                    SendThread = new Thread(SendLoop) { IsBackground = true };
                    SendThread.Start();
                    ReceiveThread = new Thread(ReceiveLoop) { IsBackground = true };
                    ReceiveThread.Start();
                }
                catch
                {
                    // Any exception while creating or starting the engine is reported with the
                    // same account-or-password message as a failed login, and the loops are not
                    // started.
                    Ins.ShowMessage("帐号或密码错误，登录失败！");
                    return;
                }
            }
        }
  
        void OnEngineDisposed(INetworkEngine obj)
        {
            // The flag is set before both loops are woken, so each sees it on its next iteration
            // and returns.
            SendState.EngineDisposed = true;
            SendSignal.Set();
            ReceiveSignal.Set();
            LoginThread.Abort();
        }

        void OnClientDisconnected(IPEndPoint ipe)
        {
            Ins.Log(string.Format("{0} 下线", ipe));
        }

        void OnClientConnected(IPEndPoint ipe)
        {
            {
                // Each new connection is recorded before check-in. Instruction and RawDBCommand
                // packets are still refused until the endpoint appears in UserManager.Users.
                UserManager.AddLoginEndPoint(ipe);
            }

            Ins.Log(string.Format("{0} 请求接入", ipe));
        }

        void OnMessageReceived(IPEndPoint ipe, byte[] receivedDatagram)
        {
            string[] ss;

            Datagram dg2;

            // Type, timestamp and user id come straight from the header. The timestamp and id key
            // both the Ack match and the rzb duplicate check.
            DatagramTypeEnum dgid = Datagram.GetDatagramType(receivedDatagram);
            long stamp = Datagram.GetTimestamp(receivedDatagram);
            short userid = Datagram.GetUserBrandId(receivedDatagram);
            int siz = 0;

            //执行指令和数据库命令只接受已通过校验的终端
            if ((dgid == DatagramTypeEnum.Instruction || dgid == DatagramTypeEnum.RawDBCommand) && !UserManager.Users.Exists(u => ipe.Equals(u.IP)))
            {
                // Unverified senders of these two packet types are disconnected, not just ignored.
                TcpServer.CloseClient(ipe);
                Ins.Log(string.Format("{0} 已被阻止", ipe));
                return;
            }

            switch (dgid)
            {
                case DatagramTypeEnum.CheckIn://校验请求
                    {
                        // The check-in payload has three dot-separated parts; for example
                        // "acc.pw.5" gives "acc", "pw" and the short 5 passed to ValidateLogin.
                        // Fewer parts or a non-numeric third part throw here.
                        ss = new Datagram(receivedDatagram).GetDataAsString().Split('.');
                        if (UserManager.ValidateLogin(ipe, ss[0], ss[1], short.Parse(ss[2])))
                        {
                            dg2 = new Datagram();
                            dg2.DatagramType = DatagramTypeEnum.CheckIn;
                            dg2.APType = APTypeEnum.Server;
                            TcpServer.PostMessageToClient(ipe, dg2.GetBytes(), ActionTypeOnChannelIsBusy.Continue);
                            Ins.Log(string.Format("{0} 允许接入", ipe));

                            // A newly admitted terminal may have rows waiting in zfc, so
                            // UnsentRows is zeroed to force SendLoop to rescan. While a batch is
                            // being posted, the signal is skipped.
                            if (!SendState.Sending)
                            {
                                SendState.UnsentRows = 0;
                                SendSignal.Set();
                            }
                        }
                        else
                        {
                            TcpServer.CloseClient(ipe);
                            Ins.Log(string.Format("{0} 已被阻止", ipe));
                        }

                        break;
                    }
                case DatagramTypeEnum.Ack://确认包
                    {
                        lock (SentPackets)
                        {
                            if (SentPackets.ContainsKey(userid))
                            {

                                // The Ack payload is the Int32 length the receiver saw, read right
                                // after the header; it mirrors the Ack built in the Upload case
                                // below.
                                siz = BitConverter.ToInt32(receivedDatagram, Datagram.Datagram_Length);
                                // Both timestamp and size must match the recorded send, so a late
                                // Ack for an older packet to the same terminal is ignored.
                                if (SentPackets[userid].Ticks == stamp && SentPackets[userid].Size == siz)
                                {
                                    SentPackets.Remove(userid);

                                    SendState.BatchAcked++;
                                    // SendLoop is woken only after it has finished posting
                                    // (Sending is false) and every posted packet is confirmed;
                                    // otherwise it runs out its 10-second wait.
                                    if (!SendState.Sending && SendState.BatchAcked == SendState.BatchSent)
                                    {
                                        SendState.UnsentRows = 0;
                                        SendSignal.Set();
                                    }
                                }
                            }
                        }
                        break;
                    }
                case DatagramTypeEnum.Upload://上传数据
                case DatagramTypeEnum.Upload2:
                    {
                        // The length stored in the header must equal the bytes actually received.
                        // A mismatched packet is dropped without an Ack.
                        siz = Datagram.ReadDatagramLength(receivedDatagram);//终端上传的包大小
                        if (siz != receivedDatagram.Length)
                        {
                            break;
                        }

                        //发送确认包
                        dg2 = new Datagram();
                        // The Ack echoes the received length and the original timestamp, the same
                        // pair the Ack case above checks against SentPackets.
                        dg2.Data = BitConverter.GetBytes(receivedDatagram.Length);
                        dg2.DatagramType = DatagramTypeEnum.Ack;
                        dg2.APType = APTypeEnum.Server;
                        dg2.Timestamp = Datagram.GetTimestamp(receivedDatagram);
                        TcpServer.PostMessageToClient(ipe, dg2.GetBytes(), ActionTypeOnChannelIsBusy.Continue);

                        //如果不存在该时间戳则入队等待插入数据库
                        if (CheckAndSaveStamp(userid, stamp))
                        {
                            lock (ReceivedQueue)
                            {
                                ReceivedQueue.Enqueue(receivedDatagram);
                            }
                            ReceiveSignal.Set();

                            Ins.Log("传送数据");
                            ReceivedCount++;
                        }
                        break;
                    }
                case DatagramTypeEnum.Instruction://执行指令
                    {
                        ProcessInstruction(ipe, receivedDatagram);
                        break;
                    }
                case DatagramTypeEnum.RawDBCommand:
                    {
                        ProcessRawDBCommand(ipe, receivedDatagram);
                        break;
                    }
                default:
                    break;
            }
        }

        void ProcessRawDBCommand(IPEndPoint client, byte[] buffer)
        {
            // The request kind in the header picks the action. Every branch runs its database work
            // on the form thread and answers with a RawDBCommand datagram.
            UnknownTypeEnum unknownType = Datagram.GetUnknowType(buffer);
            Datagram dg0 = new Datagram(buffer);
            // ms is cleared and loaded with the payload, then rewound, so BinaryFormatter reads
            // from its start.
            ms.Position = 0;
            ms.SetLength(0);
            ms.Write(dg0.Data, 0, Datagram.GetDatagramLength(buffer));
            ms.Position = 0;

            object value=null;
            int affectedRows=0;
            Datagram dg2;
            ObjectValue oval;
            DEG dg = null;


            switch (unknownType)
            {

                case UnknownTypeEnum.BeginTransaction:
                    // The transaction is kept in Ins.trans across later requests until
                    // CommitTransaction. The client gets only a four-byte zero as confirmation.
                    dg = () => { Ins.trans = Ins.conn.BeginTransaction(); };
                    Ins.FMain.Invoke(dg);
                    dg2 = new Datagram();
                    dg2.DatagramType = DatagramTypeEnum.RawDBCommand;
                    dg2.Data = BitConverter.GetBytes(0);
                    TcpServer.SendMessageToClient(client, dg2.GetBytes());

                    break;
                case UnknownTypeEnum.CommitTransaction:

                    dg = () => { Ins.trans.Commit(); };
                    Ins.FMain.Invoke(dg);
                    dg2 = new Datagram();
                    dg2.DatagramType = DatagramTypeEnum.RawDBCommand;
                    dg2.Data = BitConverter.GetBytes(0);

                    TcpServer.SendMessageToClient(client, dg2.GetBytes());

                    break;
                case UnknownTypeEnum.ExecuteScalar:
                    {
                        // The request is a serialized ListParameters holding the command text plus
                        // name/value pairs, each added as a command parameter.
                        ListParameters oo = bf.Deserialize(ms) as ListParameters;
                        dg = () =>
                       {
                           Ins.cmd.CommandText = oo.CommandText;
                           foreach (var item in oo)
                           {
                               Ins.cmd.Parameters.AddWithValue(item.Name, item.Value);
                           }
                           value = Ins.cmd.ExecuteScalar();
                       };
                        Ins.FMain.Invoke(dg);
                        // The scalar result is sent back wrapped in a serialized ObjectValue.
                        oval = new ObjectValue();
                        oval.Value = value;
                        dg2 = new Datagram();
                        dg2.DatagramType = DatagramTypeEnum.RawDBCommand;
                        ms2.Position = 0;
                        ms2.SetLength(0);
                        bf.Serialize(ms2, oval);
                        dg2.Data = ms2.ToArray();

                        TcpServer.SendMessageToClient(client, dg2.GetBytes());
                    }
                    break;
                case UnknownTypeEnum.ExecuteNonQuery:
                    {




                        ListParameters oo = bf.Deserialize(ms) as ListParameters;

                        dg = () =>
                        {
                            Ins.cmd.CommandText = oo.CommandText;
                            dt = DateTime.Now;
                            foreach (var item in oo)
                            {
                                Ins.cmd.Parameters.AddWithValue(item.Name, item.Value);
                            }
                            affectedRows = Ins.cmd.ExecuteNonQuery();
                        };

                        Ins.FMain.Invoke(dg);

                        dg2 = new Datagram();
                        dg2.DatagramType = DatagramTypeEnum.RawDBCommand;
                        // The reply is the affected-row count as four bytes; for example, 3 rows
                        // gives 03 00 00 00 on a little-endian machine.
                        dg2.Data = BitConverter.GetBytes(affectedRows);

                        TcpServer.SendMessageToClient(client, dg2.GetBytes());
                    }
                    break;
                case UnknownTypeEnum.ExecuteReader:
                    {
                        ListParameters oo = bf.Deserialize(ms) as ListParameters;
                        if (dg == null)
                        {
                            dg = () =>
                            {
                                Ins.cmd.CommandText = oo.CommandText;
                                foreach (var item in oo)
                                {
                                    Ins.cmd.Parameters.AddWithValue(item.Name, item.Value);
                                }
                                Ins.reader = Ins.cmd.ExecuteReader();
                                List<List<object>> vals;

                                // Rows are collected as a list of rows, each a list of column
                                // values in field order, and serialized inside RawData.
                                RawData raw = new RawData();

                                ms2.Position = 0;
                                ms2.SetLength(0);

                                // With no rows nothing is serialized, so the reply payload is
                                // empty.
                                if (Ins.reader.HasRows)
                                {
                                    vals = new List<List<object>>();
                                    int ll = Ins.reader.FieldCount;
                                    List<object> vals2;
                                    while (Ins.reader.Read())
                                    {
                                        vals2 = new List<object>();
                                        for (int ii = 0; ii < ll; ii++)
                                        {
                                            value = Ins.reader.GetValue(ii);
                                            vals2.Add(Ins.reader.GetValue(ii));
                                        }
                                        vals.Add(vals2);
                                    }
                                    raw.Values = vals;
                                    bf.Serialize(ms2, raw);
                                }
                                // The reader is closed before returning, since the shared Ins.cmd
                                // and Ins.reader serve every other database call.
                                Ins.reader.Close();
                            };
                        }

                        Ins.FMain.Invoke(dg);


                        dg2 = new Datagram();
                        dg2.DatagramType = DatagramTypeEnum.RawDBCommand;
                        dg2.Data = ms2.ToArray();

                        TcpServer.SendMessageToClient(client, dg2.GetBytes());
                    }
                    break;

                default:
                    break;
            }
        }

        //------------- 指令处理开始 ----------------
        void ProcessInstruction(IPEndPoint ipe, byte[] buffer)
        {
            // Everything after the fixed header is UTF-8 text compared as a whole word. "结转前备份"
            // (backup before carry-over) runs BackupHistory, "关机" (shutdown) turns off the
            // machine, and any other text is ignored.
            string ss = System.Text.Encoding.UTF8.GetString(buffer, Datagram.Datagram_Length, buffer.Length - Datagram.Datagram_Length);
            switch (ss)
            {
                case "结转前备份":
                    {
                        Ins.FMain.BackupHistory();
                        break;
                    }
                case "关机":
                    {
                        HaierLib.Helper.ShutDown();
                        break;
                    }
                default:
                    break;
            }
        }
        //------------- 指令处理结束 ----------------

        //清除过期的日志记录
        public void ClearExpiredLogs()
        {
            int count = 0;
            DEG dg = () =>
            {
                // rzb times are stored as ticks, so the cutoff is now minus 180 days in ticks: 180
                // × 864,000,000,000 = 155,520,000,000,000,000 ticks earlier.
                Ins.cmd.CommandText = "delete from rzb where jssj < @v1";
                Ins.cmd.Parameters.AddWithValue("@v1", DateTime.Now.AddDays(-180).Ticks);
                count = Ins.cmd.ExecuteNonQuery();
            };

            // Invoke cannot run on a disposed form, so the calling thread ends itself instead.
            if (Ins.FMain.IsDisposed)
            {
                Thread.CurrentThread.Abort();
                return;
            }

            Ins.FMain.Invoke(dg);

            if (count > 0)
            {
                Ins.Log("清除过期的日志记录 " + count);
            }

        }

        //检查时间戳是否存在并保存
        public bool CheckAndSaveStamp(short userid, long ticks)
        {
            int count = 0;
            DEG dg = () =>
            {
                // The check and the insert run in one delegate on the form thread, so no other
                // database call comes between them.
                Ins.cmd.CommandText = "select count(*) from rzb where userid = @v1 and ticks = @v2 limit 1";
                Ins.cmd.Parameters.AddWithValue("@v1", userid);
                Ins.cmd.Parameters.AddWithValue("@v2", ticks);
                count = Convert.ToInt32(Ins.cmd.ExecuteScalar());

                if (count == 0)
                {
                    // The stored row is the user id, the upload's own timestamp and the arrival
                    // time in ticks.
                    Ins.cmd.CommandText = "insert into rzb values(@v1,@v2,@v3)";
                    Ins.cmd.Parameters.AddWithValue("@v1", userid);
                    Ins.cmd.Parameters.AddWithValue("@v2", ticks);
                    Ins.cmd.Parameters.AddWithValue("@v3", DateTime.Now.Ticks);
                    Ins.cmd.ExecuteNonQuery();
                }
            };

            if (Ins.FMain.IsDisposed)
            {
                Thread.CurrentThread.Abort();
                return false;
            }

            Ins.FMain.Invoke(dg);

            // True means first sighting, and the caller then queues the upload.
            if (count == 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        //发送
        public void SendLoop()
        {
            // These are declared outside the loop because the cached delegates below capture the
            // variables, not their values, so each Invoke sees the current orderid, buffer,
            // pendingIds and terminalIds.
            object id = null;
            IPEndPoint ipe;
            int siz;
            long tk;
            int count = 0;
            int orderid = 0;
            short tid = 0;
            List<short> terminalIds;
            List<short> pendingIds;
            byte[] buffer = null;
            byte[] buffer2 = null;
            DEG dg = null;
            DEG dg2 = null;
            DEG dg3 = null;
            while (true)
            {
                if (SendState.EngineDisposed)
                {
                    SendThread.Abort();
                    return;
                }

                // The delegates are built once and reused on later passes.
                if (dg2 == null)
                {
                    dg2 = () =>
                    {
                        Ins.cmd.CommandText = "select count(*) from zfc";
                        id = Ins.cmd.ExecuteScalar();
                        count = Convert.ToInt32(id);
                    };
                }
                if (Ins.FMain.IsDisposed)
                {
                    Thread.CurrentThread.Abort();
                    return;
                }
                // count is the number of rows still waiting in zfc.
                Ins.FMain.Invoke(dg2);


                // UnsentRows counts rows from the last pass that no terminal could receive. When
                // it equals the row count, nothing can move and the loop sleeps below until
                // signalled. For example, 3 rows all for offline terminals end a pass with
                // UnsentRows at 3, so the next count of 3 leads to WaitOne.
                if (SendState.UnsentRows != count)
                {
                    // Each pass restarts at the lowest id and counts undeliverable rows from zero.
                    orderid = 0;
                    SendState.UnsentRows = 0;

                    while (count > 0)
                    {
                        if (dg3 == null)
                        {
                            dg3 = () =>
                            {
                                // Fetches the first row after orderid in id order, so each
                                // iteration advances one row. value is the datagram to forward,
                                // and end is the recipient list as bytes.
                                Ins.cmd.CommandText = "select id,value,end from zfc where id>@id order by id asc limit 1";
                                Ins.cmd.Parameters.AddWithValue("@id", orderid);
                                Ins.reader = Ins.cmd.ExecuteReader();
                                Ins.reader.Read();
                                orderid = Convert.ToInt32(Ins.reader.GetValue(0));
                                buffer = Ins.reader.GetValue(1) as byte[];
                                buffer2 = Ins.reader.GetValue(2) as byte[];
                                Ins.reader.Close();
                            };
                        }

                        if (Ins.FMain.IsDisposed)
                        {
                            Thread.CurrentThread.Abort();
                            return;
                        }
                        Ins.FMain.Invoke(dg3);


                        terminalIds = UserManager.BytesToIds(buffer2); // 终端Id列表
                        pendingIds = new List<short>(); //附加的去0集

                        // A batch is one zfc row, and its send records and counters start empty.
                        SentPackets.Clear();
                        SendState.BatchSent = 0; //该ID发送数据包的数量
                        SendState.BatchAcked = 0; //该ID已收到确认包的数量
                        // While Sending is true, the Ack and CheckIn handlers and ReceiveLoop do
                        // not set SendSignal.
                        SendState.Sending = true;
                        // Walking from the end keeps the remaining indexes valid when case -1
                        // removes an entry.
                        for (int i = terminalIds.Count - 1; i >= 0; i--)
                        {
                            tid = terminalIds[i];
                            // Result 1 gives an endpoint, 0 keeps the terminal for a later pass,
                            // and -1 drops it from this row's list.
                            switch (UserManager.GetUserEndPoint(tid, out ipe))
                            {
                                case 1:
                                    {
                                        // A known terminal that is offline stays pending.
                                        if (!TcpServer.IsClientOnline(ipe))
                                        {
                                            pendingIds.Add(tid);
                                            break;
                                        }

                                        tk = Datagram.GetTimestamp(buffer);
                                        siz = buffer.Length;
                                        lock (SentPackets)
                                        {
                                            // Records what was posted so the Ack handler can match
                                            // it.
                                            if (SentPackets.ContainsKey(tid))
                                                SentPackets[tid] = new SentPacketInfo(tk, siz);
                                            else
                                                SentPackets.Add(tid, new SentPacketInfo(tk, siz));
                                        }
                                        TcpServer.PostMessageToClient(ipe, buffer, ActionTypeOnChannelIsBusy.Continue);
                                        SendState.BatchSent++;

                                        SentCount++;

                                        break;
                                    }
                                case 0:
                                    {
                                        pendingIds.Add(tid);
                                        break;
                                    }
                                case -1:
                                    {
                                        terminalIds.Remove(tid);
                                        break;
                                    }
                                default:
                                    break;
                            }
                        }

                        SendState.Sending = false;

                        // A row with no posted packet is left untouched in zfc and counted as
                        // unsent.
                        if (SendState.BatchSent > 0)
                        {
                            // Waits up to 10 seconds for the Ack handler to report the whole batch
                            // confirmed. Terminals still in SentPackets afterwards are treated
                            // like offline ones and kept pending.
                            SendSignal.WaitOne(10000);
                            if (SentPackets.Count > 0)
                            {
                                lock (SentPackets)
                                foreach (short v in SentPackets.Keys)
                                    pendingIds.Add(v);
                            }

                            if (dg == null)
                            {
                                dg = () =>
                                {
                                    // Pending terminals are written back as the row's new
                                    // recipient list; with none left, the row is finished and
                                    // deleted.
                                    if (pendingIds.Count > 0)
                                    {
                                        Ins.cmd.CommandText = "update zfc set end = @v2 where id = @v1";
                                        Ins.cmd.Parameters.AddWithValue("@v1", orderid);
                                        Ins.cmd.Parameters.AddWithValue("@v2", UserManager.IdsToBytes(pendingIds));
                                        Ins.cmd.ExecuteNonQuery();
                                    }
                                    else
                                    {
                                        Ins.cmd.CommandText = "delete from zfc where id = @v1";
                                        Ins.cmd.Parameters.AddWithValue("@v1", orderid);
                                        Ins.cmd.ExecuteNonQuery();

                                        // "传送数据" is logged only when the deleted row still listed
                                        // at least one terminal.
                                        if (terminalIds.Count > 0)
                                        {
                                            Ins.Log("传送数据");
                                        }
                                    }
                                };
                            }
                            if (Ins.FMain.IsDisposed)
                            {
                                Thread.CurrentThread.Abort();
                                return;
                            }
                            Ins.FMain.Invoke(dg);

                        }
                        else
                        {
                            SendState.UnsentRows++;

                        }

                        count--;
                    }

                    // After every row is processed, the loop recounts at once instead of waiting.
                    continue;
                }

                // Sleeps until a check-in, a completed Ack batch, newly stored rows or engine
                // disposal.
                SendSignal.WaitOne();
            }
        }

        //接收
        public void ReceiveLoop() //180615 server
        {
            byte[] buffer;
            short userid;
            while (true)
            {
                if (SendState.EngineDisposed)
                {
                    ReceiveThread.Abort();
                    return;
                }

                // All queued uploads are written in one transaction on the form thread.
                DEG dg = () =>
                {
                    Ins.trans = Ins.conn.BeginTransaction();
                    while (ReceivedQueue.Count > 0)
                    {
                        lock (ReceivedQueue)
                        {
                            buffer = ReceivedQueue.Dequeue();
                        }

                        // The header's reserved field selects the recipients: 0 stores the bytes
                        // from UserManager.GetUserIdBytes as the row's recipient list, and any
                        // other value leaves it null.
                        userid = Datagram.GetReserved(buffer);
                        byte[] value = null;
                        if (userid == 0)
                        {
                            value = UserManager.GetUserIdBytes();
                        }

                        // SendLoop later reads these rows in ascending id order.
                        Ins.cmd.CommandText = "insert into zfc values(null,@v1,@v2,@v3,null)";
                        Ins.cmd.Parameters.AddWithValue("@v1", buffer);
                        Ins.cmd.Parameters.AddWithValue("@v2", value);
                        Ins.cmd.Parameters.AddWithValue("@v3", 0);
                        Ins.cmd.ExecuteNonQuery();
                    }
                    Ins.trans.Commit();
                };

                if (Ins.FMain.IsDisposed)
                {
                    Thread.CurrentThread.Abort();
                    return;
                }

                // Reset must come before the drain: an upload queued during the drain sets the
                // event again, so WaitOne below returns at once and the next pass stores it.
                ReceiveSignal.Reset();
                Ins.FMain.Invoke(dg);
                // Wakes SendLoop to forward the new rows unless it is in the middle of posting a
                // batch.
                if (!SendState.Sending)
                {
                    SendSignal.Set();
                }

                ReceiveSignal.WaitOne();
            }
        }

        //登录
        bool Login()
        {

            WebClient cl = new WebClient();
            System.Collections.Specialized.NameValueCollection nvc = new System.Collections.Specialized.NameValueCollection();
            // The form sends type, account, password and the listening port. The reply is either
            // "fail" or the terminal list.
            nvc.Add("type", "server");
            nvc.Add("account", Ins.IpAccount);
            nvc.Add("password", Ins.IpPassword);
            nvc.Add("port", Ins.Port.ToString());

            byte[] bytes;
            try
            {
                bytes = cl.UploadValues("http://login.example/admin/cs.php", "POST", nvc);
            }
            catch
            {
                // If the request throws, the server goes on with port 8686 and a single user 1
                // named "总部" and reports success.
                Ins.Port = 8686;
                UserManager.AddUser(1, "总部");
                return true;
            }

            string str = System.Text.Encoding.UTF8.GetString(bytes);

            if (str.Equals("fail"))
            {
                Ins.ShowMessage("帐号或密码错误，登录失败！");
                return false;
            }

            char[] separator = { '|' };
            // The list holds '|'-separated "id.name" entries; for example "1.A|2.B" adds user 1
            // named "A" and user 2 named "B". The name is everything after the first dot.
            string[] ss = str.Split(separator);
            UserManager.ClearUsers();
            foreach (string s in ss)
            {
                try
                {
                    UserManager.AddUser(short.Parse(s.Substring(0, s.IndexOf('.'))), s.Substring(s.IndexOf('.') + 1));
                }
                catch
                {
                    // A malformed entry shows a message and is skipped; the other entries are
                    // still added and Login still returns true.
                    MessageBox.Show(Ins.FMain, "终端配置错误，请在客户端正确配置终端后再登录。终端号和终端名不能为空。", Application.ProductName);
                }
            }

            return true;
        }
    }

    /// <summary>
    /// 用于记录已发送给终端的数据包记录，用于判断发送数据超时
    /// </summary>
    struct SentPacketInfo
    {
        /// <summary>
        /// Together these identify one posted packet, its header timestamp and total byte length,
        /// which the Ack handler compares against the Ack's timestamp and payload.
        /// </summary>
        long ticks;
        int size;
        public long Ticks { get { return ticks; } set { ticks = value; } }
        public int Size { get { return size; } set { size = value; } }
        public SentPacketInfo(long ticks, int size) { this.ticks = ticks; this.size = size; }
    }
}
