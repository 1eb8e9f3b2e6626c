/*
 * Checks the state the program has reached by start-up: the database file does not begin with the
 * plain SQLite header, it lies in App.Folder and holds the seven listed tables, the log has a
 * success line after the logging-in line, and port 8686 on loopback accepts a connection. The
 * second test saves the settings dialog and reads its values back.
 */
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using ExcelPlus;
using Xunit;

namespace ExcelPlus.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartCreatesAnEncryptedDatabaseLogsInAndListens()
        {
            frmMain main = App.Main;

            byte[] head = new byte[16];
            // FileShare.ReadWrite lets the file be opened even if the running program holds it
            // open for writing; a narrower share mode would then fail.
            using (FileStream fs = new FileStream(Ins.DataBaseFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                fs.Read(head, 0, 16);
            }
            // An unencrypted SQLite file starts with exactly this 16-byte header, so any other
            // head means the file is not stored in plain form.
            Assert.NotEqual("SQLite format 3\0", Encoding.ASCII.GetString(head));
            Assert.Equal(App.Folder, Path.GetDirectoryName(Ins.DataBaseFile));
            long tables = App.Ui(() =>
            {
                Ins.cmd.CommandText = "select count(*) from sqlite_master where type = 'table' and name in ('zfc','rzb','pzb','spzlb','spkcb','ckzlb','yhmmb')";
                return (long)Ins.cmd.ExecuteScalar();
            });
            Assert.Equal(7, tables);

            var log = App.Log();
            int loggingIn = log.FindIndex(l => l.EndsWith("正在登录"));
            Assert.True(loggingIn >= 0 && log.FindIndex(l => l.EndsWith("登录成功")) > loggingIn);

            using (TcpClient client = new TcpClient())
            {
                client.Connect("127.0.0.1", 8686);
                Assert.True(client.Connected);
            }
        }

        [Fact]
        public void SettingsSavedByTheDialogAreReadBack()
        {
            App.Ui(() =>
            {
                frmSettings settings = new frmSettings();
                settings.txt_ipzh.Text = "shop";
                settings.txt_ipmm.Text = "secret";
                settings.txt_dkh.Text = "9000";
                settings.txt_bfsjkml.Text = Path.Combine(App.Folder, "backup");
                settings.btn_ok_Click(null, null);
                // Clearing the three values first makes the asserts prove that ReadSettings loads
                // them again, not that the click left them set.
                Ins.IpAccount = Ins.IpPassword = Ins.BackupDataFolder = null;
                Ins.ReadSettings();
            });
            Assert.Equal("shop", Ins.IpAccount);
            Assert.Equal("secret", Ins.IpPassword);
            Assert.Equal(Path.Combine(App.Folder, "backup"), Ins.BackupDataFolder);
            Assert.Equal(9000, Ins.ReadInt32("dkh"));
        }
    }
}
