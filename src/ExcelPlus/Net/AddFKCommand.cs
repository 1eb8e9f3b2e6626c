/*
 * Extends the insert table with a trailer of five integers, two doubles and one string, written
 * after AddCommand's cells and read back in the same order. No type is set here, so the command
 * keeps AddCommand's Insert type.
 */
using System;
using System.IO;

namespace ExcelPlus.Net
{
    class AddFKCommand:AddCommand
    {
        private Int32 jbrid;
        private Int32 dwid;
        private Int32 zhid;
        private Int32 ywlx;
        private Int32 xt;
        private double je;
        private double syjyk;
        private string bz;
        public override void WriteToStream(BinaryWriter br)
        {
            base.WriteToStream(br);
            // dwid goes before jbrid, unlike the field order; ReadFromStream uses the same order,
            // and the two must change together.
            br.Write(dwid);
            br.Write(jbrid);
            br.Write(zhid);
            br.Write(ywlx);
            br.Write(xt);
            br.Write(je);
            br.Write(syjyk);
            WriteString(bz, br);
        }
        public override void ReadFromStream(BinaryReader br)
        {
            base.ReadFromStream(br);
            dwid = br.ReadInt32();
            jbrid = br.ReadInt32();
            zhid = br.ReadInt32();
            ywlx = br.ReadInt32();
            xt = br.ReadInt32();
            je = br.ReadDouble();
            syjyk = br.ReadDouble();
            bz = ReadString(br);
        }
    }
}
