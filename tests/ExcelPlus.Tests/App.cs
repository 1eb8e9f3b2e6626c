using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ExcelPlus;

namespace ExcelPlus.Tests
{
    /// <summary>
    /// The program as Program.Main starts it, once for the whole run, with its database in a fresh
    /// folder and another folder as the working directory: its main window runs on its own UI
    /// thread, and tests reach it through Ui().
    /// </summary>
    static class App
    {
        static readonly object gate = new object();
        static frmMain main;

        public static string Folder { get; private set; }

        public static frmMain Main
        {
            get
            {
                lock (gate)
                {
                    if (main == null)
                    {
                        Start();
                    }
                    return main;
                }
            }
        }

        static void Start()
        {
            Folder = Path.Combine(Path.GetTempPath(), "excelplus-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            Environment.CurrentDirectory = Directory.CreateDirectory(Path.Combine(Folder, "cwd")).FullName;
            Ins.DataBaseFile = Path.Combine(Folder, "ExcelFZServer.ini");
            Thread ui = new Thread(() => typeof(Program).GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null));
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            WaitFor(() => Ins.FMain != null && Ins.FMain.IsHandleCreated && Ins.FMain.Visible);
            main = Ins.FMain;
            WaitFor(() => Log().Any(l => l.EndsWith("登录成功")));
        }

        public static T Ui<T>(Func<T> f)
        {
            return (T)Main.Invoke(f);
        }

        public static void Ui(Action a)
        {
            Main.Invoke(a);
        }

        /// <summary>
        /// The main window's log lines, oldest first.
        /// </summary>
        public static List<string> Log()
        {
            return (List<string>)Ins.FMain.Invoke((Func<List<string>>)(() => Ins.FMain.lst_log.Items.Cast<object>().Select(o => o.ToString()).ToList()));
        }

        /// <summary>
        /// Waits for a condition the program reaches on its own threads; fails after a generous bound.
        /// </summary>
        public static void WaitFor(Func<bool> done)
        {
            for (int i = 0; i < 600; i++)
            {
                if (done())
                {
                    return;
                }
                Thread.Sleep(50);
            }
            throw new TimeoutException("the program did not get there");
        }

        /// <summary>
        /// Starts action on the UI thread without waiting, then answers the message box it shows
        /// with result and returns the box's text.
        /// </summary>
        public static string AnswerMessageBox(Action action, DialogResult result)
        {
            IAsyncResult call = Main.BeginInvoke(action);
            Form box = null;
            WaitFor(() => (box = Ui(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name.Contains("MessageBox")))) != null);
            string text = Ui(() => string.Join("\n", AllText(box)));
            Ui(() => { box.DialogResult = result; box.Close(); });
            Main.EndInvoke(call);
            return text;
        }

        static IEnumerable<string> AllText(Control c)
        {
            yield return c.Text;
            foreach (FieldInfo field in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
            {
                if (field.FieldType == typeof(string))
                {
                    yield return (string)field.GetValue(c);
                }
            }
            foreach (Control child in c.Controls)
            {
                foreach (string s in AllText(child))
                {
                    yield return s;
                }
            }
        }
    }
}
