/*
 * Represents a framed message with a fixed 32-byte header and a variable body, and converts it to
 * and from bytes. GetBytes writes the header little-endian: a total length at offset 0, a frame
 * type at 4, four single-byte type fields at 6 to 9, two Int16 fields at 10 and 12, and an Int64
 * timestamp at 14. It then zero-fills offsets 22 to 31 and appends Data. SetDatagram reads the
 * same layout back, and the static readers pull single fields from a raw buffer at those offsets
 * without parsing the whole frame.
 */
using StriveEngine.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;


namespace ExcelPlus.Net
{
    /// <summary>
    /// 报文格式
    /// </summary>
    public class Datagram
    {
        /// <summary>
        /// 帧头固定32字节
        /// </summary>
        public const int Datagram_Length = 32;
        /// <summary>
        /// 内容的长度（包含帧头）
        /// </summary>
        public int TotalLength { get; set; }
        /// <summary>
        /// 帧类型
        /// </summary>
        public UInt16 FrameType { get; set; }


        /// <summary>
        /// 源AP的类型
        /// </summary>
        public APTypeEnum APType { get; set; }
        /// <summary>
        /// 报文类型
        /// </summary>
        public DatagramTypeEnum DatagramType { get; set; }
        /// <summary>
        /// Written to and read from byte 8 of the header.
        /// </summary>
        public ToAPTypeEnum ToAPType { get; set; }
        /// <summary>
        /// Written to and read from byte 9 of the header.
        /// </summary>
        public UnknownTypeEnum UnknowType { get; set; }
        /// <summary>
        /// 用途待定
        /// </summary>
        public Int16 UserBrandId { get; set; }
        /// <summary>
        /// 用途待定
        /// </summary>
        public Int16 Reserved { get; set; }
        /// <summary>
        /// 报文时间戳
        /// </summary>
        public Int64 Timestamp { get; set; }
        /// <summary>
        /// 报文内容
        /// </summary>
        public byte[] Data { get; set; }
        /// <summary>
        /// 获取数据报文长度
        /// </summary>
        /// <param name="datagram">数据报文</param>
        public static Int32 ReadDatagramLength(byte[] datagram) //int 32
        {
            // Reads the total length including the header, so the buffer needs at least 4 bytes;
            // the body size is this value minus Datagram_Length.
            return BitConverter.ToInt32(datagram, 0);
        }
        /// <summary>
        /// 从前帧头获取帧类型2字节
        /// </summary>
        /// <param name="datagram"></param>
        public static UInt16 ReadFrameType(byte[] datagram)  //ushort 2字节：
        {
            return BitConverter.ToUInt16(datagram, 4);
        }
        /// <summary>
        /// 获取源AP的类型1字节
        /// </summary>
        /// <param name="datagram"></param>
        public static APTypeEnum GetAPType(IList<byte> datagram)
        {
            return (APTypeEnum)datagram[6];
        }
        /// <summary>
        /// 获取报文类型1字节
        /// </summary>
        /// <param name="datagram"></param>
        public static DatagramTypeEnum GetDatagramType(IList<byte> datagram)
        {
            return (DatagramTypeEnum)datagram[7];
        }
        public static ToAPTypeEnum GetToAPType(IList<byte> datagram)
        {
            return (ToAPTypeEnum)datagram[8];
        }
        public static UnknownTypeEnum GetUnknowType(IList<byte> datagram)
        {
            return (UnknownTypeEnum)datagram[9];
        }
        /// <summary>
        /// 用途待定 2字节
        /// </summary>
        /// <param name="datagram"></param>
        public static Int16 GetUserBrandId(byte[] datagram)
        {
            return BitConverter.ToInt16(datagram, 10);
        }
        /// <summary>
        /// 用途待定 2字节
        /// </summary>
        /// <param name="datagram"></param>
        public static Int16 GetReserved(byte[] datagram)
        {
            return BitConverter.ToInt16(datagram, 12);
        }

        /// <summary>
        /// Reads the 8-byte timestamp at offset 14, so the buffer must hold at least 22 bytes.
        /// </summary>
        public static Int64 GetTimestamp(byte[] datagram)
        {
            return BitConverter.ToInt64(datagram, 14);
        }
        /// <summary>
        /// body体长度
        /// </summary>
        /// <param name="datagram"></param>
        public static int GetDatagramLength(byte[] datagram) //int 32
        {

            // Derives the body length from the array size rather than the length field, e.g. a
            // 50-byte array gives 18; it is negative for arrays shorter than the header.
            return datagram.Length - Datagram_Length;
        }

        public static void ModifyDatagramTimestamp(byte[] datagram)
        {
            // Ticks of local time in 100-nanosecond units; the 8 bytes overwrite the timestamp
            // field in place, and the rest of the frame, including the length field, stays as it
            // was.
            byte[] res = BitConverter.GetBytes(System.DateTime.Now.Ticks);

            Buffer.BlockCopy(res, 0, datagram, 14, 8);
        }
        /// <summary>
        /// 获取数据部分
        /// </summary>
        /// <returns>报文数据包。</returns>
        public string GetDataAsString()
        {
            return Encoding.UTF8.GetString(Data);
        }
        /// <summary>
        /// 将数据报文转换成字节流
        /// </summary>
        /// <returns>字节流报文</returns>
        public byte[] GetBytes()
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (BinaryWriter bw = new BinaryWriter(ms))
                {
                    // Offset 0 is left open because the total length is only known after Data has
                    // been written.
                    ms.Seek(4, SeekOrigin.Begin);       // 跳过长度
                    // The frame type is always written as 335, and FrameType is not used here.
                    bw.Write((ushort)335);
                    bw.Write((byte)APType);
                    bw.Write((byte)DatagramType);
                    bw.Write((byte)ToAPType);
                    bw.Write((byte)UnknowType);
                    bw.Write(UserBrandId);
                    bw.Write(Reserved);
                    bw.Write(Timestamp);

                    // The header fields end at offset 22; extending the stream to 32 zero-fills
                    // offsets 22 to 31 so the body always starts at Datagram_Length.
                    bw.BaseStream.SetLength(Datagram.Datagram_Length);

                    bw.Seek(Datagram.Datagram_Length, SeekOrigin.Begin);
                    // With null Data the frame is header-only and its length field becomes 32.
                    if (Data != null)
                    {
                        bw.Write(Data);
                    }
                    else
                    {
                        bw.BaseStream.SetLength(Datagram.Datagram_Length);
                    }

                    ms.Seek(0, SeekOrigin.Begin);
                    // The length counts header plus body, e.g. a 5-byte Data gives 37; writing 4
                    // bytes at position 0 does not shorten the stream.
                    bw.Write((Int32)ms.Length);

                    // ToArray returns the whole stream regardless of the current position.
                    return ms.ToArray();
                }
            }
        }
        public Datagram()
        { }
        public Datagram(string message)
        {
            SetMessage(message);
        }
        public Datagram(byte[] datagram)
        {
            SetDatagram(datagram);
        }
        public void SetMessage(string message)
        {
            // A null message gives an empty Data array rather than null, so GetBytes emits a
            // zero-byte body.
            if (message == null) message = string.Empty;

            Data = Encoding.UTF8.GetBytes(message);
        }
        /// <summary>
        ///   设置报文数据
        /// </summary>
        /// <param name="datagram">字节流报文</param>
        public void SetDatagram(byte[] datagram)
        {


            // If the buffer is shorter than the 22 bytes of header fields read below, BinaryReader
            // throws EndOfStreamException before any length check runs.
            using (MemoryStream ms = new MemoryStream(datagram))
            {
                using (BinaryReader br = new BinaryReader(ms))
                {

                    // TotalLength receives the total length from offset 0, and FrameType the frame
                    // type from offset 4.
                    TotalLength = br.ReadInt32();
                    FrameType = br.ReadUInt16();
                    APType = (APTypeEnum)br.ReadByte();
                    DatagramType = (DatagramTypeEnum)br.ReadByte();
                    ToAPType = (ToAPTypeEnum)br.ReadByte();
                    UnknowType = (UnknownTypeEnum)br.ReadByte();
                    UserBrandId = br.ReadInt16();
                    Reserved = br.ReadInt16();
                    Timestamp = br.ReadInt64();
                    // Skips offsets 22 to 31, the padding that GetBytes zero-fills, so reading
                    // resumes at the body.
                    br.BaseStream.Seek(10, SeekOrigin.Current);

                    int bodyLength = TotalLength - Datagram_Length;
                    if (bodyLength < 0)
                    {
                        throw new InvalidDataException("Datagram length is smaller than the header length.");
                    }
                    // A body longer than the bytes present is truncated rather than rejected, e.g.
                    // TotalLength 40 with a 36-byte buffer yields a 4-byte body; Math.Max covers a
                    // buffer shorter than 32, where the seek left Position past the end.
                    long remaining = Math.Max(0L, ms.Length - ms.Position);
                    if (bodyLength > remaining)
                    {
                        bodyLength = (int)remaining;
                    }

                    Data = br.ReadBytes(bodyLength);
                }
            }
        }

    }
}
