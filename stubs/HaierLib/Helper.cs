// Stand-in for the HaierLib device helper called by the "关机" instruction (written for this project).
using System;

namespace HaierLib
{
    public static class Helper
    {
        /// <summary>Only reports the request; it never powers the machine off.</summary>
        public static void ShutDown()
        {
            Console.WriteLine("HaierLib.Helper.ShutDown: a shutdown was requested (not performed).");
        }
    }
}
