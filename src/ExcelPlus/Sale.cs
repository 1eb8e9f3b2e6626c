/*
 * Holds a cost amount, a sales amount and a profit amount as independent doubles.
 */
using System;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib;
using ICSharpCode.SharpZipLib.Core;

namespace ExcelPlus
{
    class Sale
    {
        /// <summary>
        /// 成本金额
        /// </summary>
        private Double cbje;
        public Double Cbje
        {
            // Rounding happens only when the value is read, so the field keeps full precision and
            // repeated sets and gets never accumulate rounding.
            get { return Math.Round(cbje, 2); }
            set { cbje = value; }
        }
        /// <summary>
        /// 销售金额
        /// </summary>
        private Double xsje;
        public Double Xsje
        {
            get { return Math.Round(xsje, 2); }
            set { xsje = value; }
        }
        /// <summary>
        /// 利润金额
        /// </summary>
        private Double lrje;
        /// <summary>
        /// The profit is stored as set and is not computed from Cbje or Xsje.
        /// </summary>
        public Double Lrje
        {
            get { return Math.Round(lrje, 2); }
            set { lrje = value; }
        }
    }
}
