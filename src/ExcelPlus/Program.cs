/*
 * Starts the server window unless another process with the server's name is already running. In
 * that case it shows a warning and returns without opening a window.
 */
using System;
using System.Diagnostics;

namespace ExcelPlus
{
    using System;
    using System.Windows.Forms;
    using ExcelPlus.Net;

    static class Program
    {
        #region 启动
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {

            //检测是否存在
            if (CheckProcess("Excel服装服务器"))
            {
                MessageBox.Show("Excel服装服务器程序已经正在运行！\r同一个公司网络里只能有一个Excel服装服务器程序在运行。\r您不能在一台或多台电脑上同时运行多个Excel服装服务器程序，否则将导致数据传输错误！", Application.ProductName,MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // No message loop is running yet, so Main simply returns after this.
                Application.Exit();
            }
            else
            {
                
                Application.SetCompatibleTextRenderingDefault(false);
                Application.EnableVisualStyles();
                Application.DoEvents();
                Application.Run(new frmMain());
            }
        }
        #endregion

        /// <summary>
        /// 检测name进程是否存在
        /// </summary>
        /// <param name="name">进程名称</param>
        /// <returns></returns>
        public static bool CheckProcess(string name)
        {
            Process[] temp = Process.GetProcessesByName(name);
            // When this executable runs under that name it counts itself, so more than one process
            // means another instance exists.
            if (temp.Length > 1)
            {
                return true;
            }
            return false;
        }
    }
}
