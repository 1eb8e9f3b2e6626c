/*
 * Sums three numeric columns of a FlexCell grid per integer goods id. GoodsGrouper.Group scans
 * rows firstRow through lastRow inclusive and skips rows whose id cell is empty or not an integer.
 * It adds the three numeric cells of every kept row into one GoodsInfo per id, and GoodsInfo
 * simply holds those running totals.
 */
using System.Collections.Generic;
using FlexCell;

namespace ExcelPlus
{
    class GoodsGrouper
    {
        /// <summary>
        /// A numeric cell that fails to parse counts as 0, and if firstRow is greater than lastRow
        /// the dictionary comes back empty.
        /// </summary>
        public Dictionary<int, GoodsInfo> Group(int firstRow, int lastRow, Grid grid, int c_spid, int c_sl, int c_je, int c_zke)
        {
            Dictionary<int, GoodsInfo> zeroGoods = new Dictionary<int, GoodsInfo>();
            for (int i = firstRow; i <= lastRow; i++)
            {
                string s = grid.Cell(i, c_spid).Text;
                if (string.IsNullOrEmpty(s)) continue;
                int spid;
                if (int.TryParse(s, out spid))
                {
                    double sl;
                    double.TryParse(grid.Cell(i, c_sl).Text, out sl);
                    double je;
                    double.TryParse(grid.Cell(i, c_je).Text, out je);
                    double zke;
                    double.TryParse(grid.Cell(i, c_zke).Text, out zke);
                    // Rows sharing an id merge: id 7 with sl 2 and later sl 3 ends with sl 5.
                    if (zeroGoods.ContainsKey(spid))
                    {
                        zeroGoods[spid].sl += sl;
                        zeroGoods[spid].je += je;
                        zeroGoods[spid].zke += zke;
                    }
                    else
                    {
                        zeroGoods.Add(spid, new GoodsInfo());
                        zeroGoods[spid].sl = sl;
                        zeroGoods[spid].je = je;
                        zeroGoods[spid].zke = zke;
                    }
                }
            }
            return zeroGoods;
        }
    }
    class GoodsInfo
    {
        public double sl;
        public double je;
        public double zke;
        public GoodsInfo()
        {

        }
    }
}
