/*
 * Serializes an insert command as a typed table of cells after the CommandBase header.
 * WriteToStream writes the row and column counts, then for each column its DataType code followed
 * by that column's value in every row, so the layout is column-major. ReadFromStream expects
 * exactly this order and rebuilds Values and ColumnTpye from it. Only the first ValidLength
 * columns are sent, so ValidLength, ColumnTpye and the columns of Values must agree before
 * writing.
 */
using System;
using System.IO;

namespace ExcelPlus.Net
{
    /// <summary>
    /// 添加记录命令
    /// </summary>
    public class AddCommand : CommandBase
    {
        /// <summary>
        /// 有效数据的列，因为20个列名称是固定的，但是这个表格不定，所以在Values中，每行的数据长度大于等于此值，
        /// 等等一定要保留最开始的20列
        /// </summary>
        public int ValidLength { get; set;}

      

        /// <summary>
        /// 构造函数
        /// </summary>
        public AddCommand()
        {
            // A derived command that sets no type of its own keeps this Insert value.
            this.CommandType = DBCommandType.Insert;
        }
        /// <summary>
        /// 要添加的行数据,大小可以改变
        /// </summary>
        public object[,] Values
        {
            get;set;
        }
        /// <summary>
        /// 每列的类型
        /// </summary>
        public DataType[] ColumnTpye
        {
            get; set;
        }

        /// <summary>
        /// 将自身写入数据流中
        /// </summary>
        /// <param name="br"></param>
        public override void WriteToStream(BinaryWriter br)
        {
            base.WriteToStream(br);
            int rowCount = Values.GetLength(0);
            // The column count comes from ValidLength, not from Values.GetLength(1), so extra
            // columns in Values are dropped. A ValidLength larger than ColumnTpye or the columns
            // of Values throws IndexOutOfRangeException.
            int columnCount = ValidLength;
            br.Write(rowCount);
            br.Write(columnCount);
            byte[] bs;
            for (int j = 0; j < columnCount; j++)
            {
                br.Write((int)ColumnTpye[j]);
                for (int i = 0; i < rowCount; i++)
                {
                    // A DataType outside these five cases writes no bytes for the cell, which
                    // matches the reader's default branch.
                    switch (ColumnTpye[j])
                    {
                        case DataType.Int32:
                            br.Write(Ins.ToInt32(Values[i, j]));
                            break;
                        case DataType.Int64:
                            br.Write(Ins.ToInt64(Values[i, j]));
                            break;
                        case DataType.Double:
                            br.Write(Ins.ToDouble(Values[i, j]));
                            break;
                        case DataType.String:
                            // A null or non-string cell goes out as length 0 and is read back as
                            // null.
                            CommandBase.WriteString(Values[i, j] as string, br);
                            break;
                        case DataType.Blob:
                            //将二进制数据流写入其中
                            bs = Values[i, j] as byte[];
                            if (bs != null)
                            {
                                br.Write(bs.Length);
                                br.Write(bs);
                            }
                            else
                            {
                                // A null or non-byte[] cell is sent as length 0 and reads back as
                                // an empty array, not null.
                                br.Write(0);
                            }
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// 从流中读取自身
        /// </summary>
        /// <param name="br"></param>
        public override void ReadFromStream(BinaryReader br)
        {
            base.ReadFromStream(br);

            int rowCount = br.ReadInt32();
            int columnCount = br.ReadInt32();

            // Negative counts are rejected before anything is allocated.
            if (rowCount < 0 || columnCount < 0)
            {
                throw new InvalidDataException();
            }
            long remaining = RemainingBytes(br);
            // The bound allows 4 bytes for each column's type code and at least 4 bytes per cell,
            // so 1000 rows by 50 columns need at least 200000 bytes left. The long casts keep the
            // product from overflowing int. On a non-seekable stream RemainingBytes returns
            // long.MaxValue, so this check passes.
            if ((long)columnCount * 4 > remaining || (long)rowCount * columnCount * 4 > remaining)
            {
                throw new EndOfStreamException();
            }

            Values = new object[rowCount, columnCount];
            ColumnTpye = new DataType[columnCount];
            int bl = 0;
            for (int j = 0; j < columnCount; j++)
            {
                ColumnTpye[j] = (DataType)br.ReadInt32();
                for (int i = 0; i < rowCount; i++)
                {
                    switch (ColumnTpye[j])
                    {
                        case DataType.Int32:
                            Values[i, j] = br.ReadInt32();
                            break;
                        case DataType.Int64:
                            Values[i, j] = br.ReadInt64();
                            break;
                        case DataType.Double:
                            Values[i, j] = br.ReadDouble();
                            break;
                        case DataType.String:
                            Values[i, j] = CommandBase.ReadString(br);
                            break;
                        case DataType.Blob:
                            bl = br.ReadInt32();
                            // The length is checked against the bytes left, so a corrupt length
                            // cannot force a huge allocation; a length of 0 yields an empty array.
                            if (bl < 0 || bl > RemainingBytes(br))
                            {
                                throw new EndOfStreamException();
                            }
                            Values[i, j] = br.ReadBytes(bl);
                            break;
                        // An unknown type code reads nothing and leaves the cell null, so the
                        // following bytes are taken as the next cell.
                        default:
                            break;
                    }
                }
            }
        }
    }
}
