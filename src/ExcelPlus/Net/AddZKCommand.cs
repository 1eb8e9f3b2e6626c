/*
 * Sends an insert under the InsertZK type and appends three integers, two doubles and a string
 * after AddCommand's table. WriteToStream and ReadFromStream use the same field order, so a field
 * added to one must be added to the other at the same position.
 */
using ExcelPlus;
using System.IO;

namespace ExcelPlus.Net
{
    class AddZKCommand : AddCommand, IDBCommand
    {
        public AddZKCommand()
        {
            this.CommandType = DBCommandType.InsertZK;
        }
        public int jbrid { get; set; }
        public int dwid { get; set; }
        public int ckid { get; set; }
        public double yhje { get; set; }
        public double ywje { get; set; }
        public string bz { get; set; }

        public override void WriteToStream(BinaryWriter br)
        {
            base.WriteToStream(br);
            br.Write(jbrid);
            br.Write(dwid);
            br.Write(ckid);
            br.Write(yhje);
            br.Write(ywje);
            CommandBase.WriteString(bz, br);
        }

        public override void ReadFromStream(BinaryReader br)
        {
            base.ReadFromStream(br);
            jbrid = br.ReadInt32();
            dwid = br.ReadInt32();
            ckid = br.ReadInt32();
            yhje = br.ReadDouble();
            ywje = br.ReadDouble();
            bz = CommandBase.ReadString(br);
        }
    }
}
