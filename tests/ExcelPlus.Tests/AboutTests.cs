/*
 * Tests that drive the running application's About dialog through its own UI and check what it
 * shows and stores about registration. Each dialog is opened with BeginInvoke so the modal call
 * does not block the test thread. The test thread then waits until the form is visible, reads its
 * private controls by reflection, and closes it before EndInvoke collects the opening call.
 * Settings and StringRegInfo that a test changes are reset in finally blocks. Pzb snapshots table
 * pzb so a test can prove nothing was written.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ExcelPlus;
using Xunit;

namespace ExcelPlus.Tests
{
    public class AboutTests
    {
        /// <summary>
        /// GetField gives null for an unknown name, so a misspelt field fails with
        /// NullReferenceException; a field of another type fails the cast.
        /// </summary>
        static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        /// <summary>
        /// Starts open on the UI thread without waiting and returns the modal form of type T it shows.
        /// </summary>
        static IAsyncResult Open<T>(Action open, out T form) where T : Form
        {
            // A ShowDialog inside open would block Invoke until the dialog closed, so BeginInvoke
            // is used and returns at once.
            IAsyncResult call = App.Main.BeginInvoke(open);
            T f = null;
            // The assignment inside the lambda keeps the form from the poll that succeeded, so no
            // second lookup is needed.
            App.WaitFor(() => (f = App.Ui(() => Application.OpenForms.OfType<T>().FirstOrDefault(x => x.Visible))) != null);
            form = f;
            return call;
        }

        static void Close(Form form, IAsyncResult call)
        {
            // The close must come first: EndInvoke waits for the ShowDialog inside the opening
            // call to return, so calling it while the form is open would hang.
            App.Ui(() => form.Close());
            App.Main.EndInvoke(call);
        }

        static IAsyncResult OpenAbout(out frmAbout about)
        {
            MenuStrip menu = Field<MenuStrip>(App.Main, "menuStrip1");
            // First throws InvalidOperationException if no top-level menu item has the text "关于".
            return Open(() => menu.Items.Cast<ToolStripItem>().First(i => i.Text == "关于").PerformClick(), out about);
        }

        /// <summary>
        /// The state shown: label_RegState, label_RegName, and whether 注册 is in front of 帮助.
        /// </summary>
        static Tuple<string, string, bool> Shown(frmAbout about)
        {
            return App.Ui(() => Tuple.Create(Field<Label>(about, "label_RegState").Text, Field<Label>(about, "label_RegName").Text,
                about.Controls.GetChildIndex(Field<Button>(about, "button_register")) < about.Controls.GetChildIndex(Field<Button>(about, "btn_help"))));
        }

        static string Pzb()
        {
            return App.Ui(() =>
            {
                // Builds one id:item:hex(value) entry per row, joined by ';', so two snapshots can
                // be compared as plain strings. On an empty table group_concat gives NULL, which
                // Convert.ToString turns into "".
                Ins.cmd.CommandText = "select group_concat(id || ':' || item || ':' || hex(value), ';') from pzb";
                return Convert.ToString(Ins.cmd.ExecuteScalar());
            });
        }

        [Fact]
        public void AboutFromTheMenuShowsTheTrialStateOnANewDatabase()
        {
            frmAbout about;
            IAsyncResult call = OpenAbout(out about);
            try
            {
                var shown = Shown(about);
                double install = App.Ui(() => Ins.InstallDate);
                Assert.Equal(Ins.GetName("lihg"), shown.Item1);
                // Together with the line above, this requires GetName("lihg") to return "lihg"
                // itself.
                Assert.Equal("lihg", shown.Item1);
                // InstallDate is an OLE Automation date, so FromOADate turns it back into the date
                // shown after the "jkhf" text.
                Assert.Equal(Ins.GetName("jkhf") + DateTime.FromOADate(install).ToShortDateString(), shown.Item2);
                Assert.True(shown.Item3);
                // The install date must fall between one second before this process started and
                // now, so it was written during this run.
                Assert.InRange(DateTime.FromOADate(install), Process.GetCurrentProcess().StartTime.AddSeconds(-1), DateTime.Now);
                Assert.Equal(install, App.Ui(() => Ins.TrialDate));
                Assert.Equal(0, Ins.CheckRegCodeTimes);
                // pictureBox1 and pictureBox2 must share one Image instance, and pictureBox3 must
                // hold a different one.
                Image[] images = App.Ui(() => new[] { "pictureBox1", "pictureBox2", "pictureBox3" }.Select(n => Field<PictureBox>(about, n).Image).ToArray());
                Assert.NotNull(images[1]);
                Assert.Same(images[1], images[0]);
                Assert.NotSame(images[2], images[0]);
            }
            finally
            {
                Close(about, call);
            }
        }

        [Fact]
        public void RegistrationInfoStoredWithoutVerificationStillShowsUnregistered()
        {
            try
            {
                App.Ui(() => { Ins.WriteSettings("zcm", "205abcdeXYZ"); Ins.ReadSettings(); });
                // ReadSettings takes the trailing "XYZ" of the stored text as RegCode.
                // RegNameIsTheUserPartOfTheRegistrationInfo shows that "abcde" is the RegName part
                // of the same text.
                Assert.Equal("XYZ", Ins.RegCode);
                frmAbout about;
                IAsyncResult call = OpenAbout(out about);
                var shown = Shown(about);
                // The dialog is closed before the asserts so that a failing assert does not leave
                // it open.
                Close(about, call);
                Assert.Equal(Ins.GetName("lihg"), shown.Item1);
                Assert.StartsWith(Ins.GetName("jkhf"), shown.Item2);
                Assert.True(shown.Item3);
                Assert.Equal(0, Ins.CheckRegCodeTimes);
            }
            finally
            {
                // The setting is re-read after it is cleared so that RegCode and the other values
                // read from it match the empty setting again.
                App.Ui(() => { Ins.WriteSettings("zcm", ""); Ins.ReadSettings(); });
            }
        }

        [Fact]
        public void RegNameIsTheUserPartOfTheRegistrationInfo()
        {
            string saved = Ins.StringRegInfo;
            try
            {
                Ins.StringRegInfo = "205abcdeXYZ";
                Assert.Equal("abcde", Ins.RegName);
                // Text too short to hold a user part gives an empty RegName rather than an
                // exception.
                Ins.StringRegInfo = "x";
                Assert.Equal("", Ins.RegName);
            }
            finally
            {
                Ins.StringRegInfo = saved;
            }
        }

        [Fact]
        public void RegisterDialogRefusesEveryCodeAndWritesNothing()
        {
            string before = Pzb();
            frmAbout about;
            IAsyncResult call = OpenAbout(out about);
            try
            {
                qwetagh register;
                // The register form of type qwetagh is itself modal over About, so it is opened
                // the same way.
                IAsyncResult registerCall = Open(() => Field<Button>(about, "button_register").PerformClick(), out register);
                App.Ui(() => register.txt_code.Text = "205abcdeXYZ");
                // Accepting must raise a message box. It is answered with OK, and its text must
                // contain "注册码无效" while the register form stays open.
                string text = App.AnswerMessageBox(() => register.AcceptButton.PerformClick(), DialogResult.OK);
                Assert.Contains("注册码无效", text);
                Assert.True(App.Ui(() => register.Visible));
                Close(register, registerCall);
            }
            finally
            {
                Close(about, call);
            }
            // An unchanged pzb snapshot and an unchanged counter show that the refused code left
            // no trace.
            Assert.Equal(before, Pzb());
            Assert.Equal(0, Ins.CheckRegCodeTimes);
        }
    }
}
