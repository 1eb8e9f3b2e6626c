/*
 * Drives the shop windows through the running main form: menu items are clicked by their text,
 * forms are found among the open forms, and private fields and handlers are reached by reflection
 * through F and Call. Controls and the shared Ins.cmd are used through App.Ui, and waits go
 * through App.WaitFor. Each row a test inserts queues a delete in cleanup, and Dispose closes
 * extra forms, restores operator, login label and default proxy, then runs the deletes. Other
 * tests check the authority blob format, pinyin initials and HSB colour maths directly.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ExcelPlus;
using ExcelPlus.UserControls;
using FlexCell;
using Xunit;

namespace ExcelPlus.Tests
{
    /// <summary>
    /// The shop windows as the main window's menu opens them: change operator, sales panel, quick
    /// input helper, product list with quick entry, and the theme.
    /// </summary>
    public class WindowTests : IDisposable
    {
        /// <summary>
        /// Lets F and Call reach private and public instance members alike, so the forms' fields
        /// and handlers can be read or invoked.
        /// </summary>
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
        /// <summary>
        /// xUnit builds one instance per test, so these fields hold the operator and login label
        /// from before each test, and Dispose puts them back.
        /// </summary>
        readonly int opId = Operator.Id;
        readonly string opName = Operator.Name;
        readonly List<string> opAuts = Operator.Authorities;
        readonly string login = App.Ui(() => App.Main.lbl_login.Text);
        /// <summary>
        /// Delete statements queued as rows are inserted; Dispose runs them newest first.
        /// </summary>
        readonly List<string> cleanup = new List<string>();
        // Mono reads http_proxy once, at the program's first request (the login), so the run's proxy
        // setting is given here as the process's default proxy, which the form's WebClient uses.
        readonly IWebProxy proxy = WebRequest.DefaultWebProxy;

        /// <summary>
        /// GetField returns null for an unknown name, so a misspelt field fails here with a
        /// NullReferenceException rather than a clear message.
        /// </summary>
        static T F<T>(object o, string name) => (T)o.GetType().GetField(name, Any).GetValue(o);

        /// <summary>
        /// An exception thrown inside the invoked method reaches the caller wrapped in a
        /// TargetInvocationException.
        /// </summary>
        static object Call(object o, string name, params object[] args) => o.GetType().GetMethod(name, Any).Invoke(o, args);

        static object Sql(string sql, params object[] args) => App.Ui(() =>
        {
            Ins.cmd.Parameters.Clear();
            Ins.cmd.CommandText = sql;
            for (int i = 0; i < args.Length; i++) Ins.cmd.Parameters.AddWithValue("@p" + i, args[i]);
            object r = Ins.cmd.ExecuteScalar();
            Ins.cmd.Parameters.Clear();
            return r;
        });

        /// <summary>
        /// The pinyin code is built from pp, spmc, dw, ggxh, ys and cm joined in that order: 彪马,
        /// 卫衣, 件, K1, 红, L gives BMWYJK1HL, which the quick input test expects.
        /// </summary>
        int Product(string pp, string spmc, string dw, string ggxh, string ys, string cm, string sptm, double jj, double sj)
        {
            Sql("insert into spzlb(sptm,spmc,ggxh,dw,jj,sj,pp,pybm,ys,cm) values(@p0,@p1,@p2,@p3,@p4,@p5,@p6,@p7,@p8,@p9)",
                sptm, spmc, ggxh, dw, jj, sj, pp, General.GetInitials(pp + spmc + dw + ggxh + ys + cm), ys, cm);
            int id = App.Ui(() => Ins.Last_Insert_RowID());
            cleanup.Add("delete from spzlb where id = " + id);
            return id;
        }

        /// <summary>
        /// Only top-level items are searched, and First throws if no item has exactly this text.
        /// </summary>
        static void Menu(string text) => App.Ui(() => App.Main.MainMenuStrip.Items.Cast<ToolStripItem>().First(i => i.Text == text).PerformClick());

        /// <summary>
        /// BeginInvoke starts the action without waiting, so a modal ShowDialog cannot block this
        /// thread; the method then polls until a visible form of type T is open. Without an action
        /// it only waits for a form another step opened.
        /// </summary>
        static T Open<T>(Action open = null) where T : Form
        {
            if (open != null) App.Main.BeginInvoke(open);
            T f = null;
            App.WaitFor(() => (f = App.Ui(() => Application.OpenForms.OfType<T>().FirstOrDefault(x => x.Visible))) != null);
            return f;
        }

        /// <summary>
        /// Raises Click through the protected Control.OnClick, so any control can be clicked, not
        /// only buttons with PerformClick.
        /// </summary>
        static void Click(Control c) => App.Ui(() => typeof(Control).GetMethod("OnClick", Any).Invoke(c, new object[] { EventArgs.Empty }));

        /// <summary>
        /// Column 0 is left out: with Cols 5 the range yields columns 1 to 4, four fields joined by
        /// '|'.
        /// </summary>
        static string Row(Grid g, int r) => App.Ui(() => string.Join("|", Enumerable.Range(1, g.Cols - 1).Select(c => g.Cell(r, c).Text)));

        public void Dispose()
        {
            App.Ui(() =>
            {
                // OrderBy on !Modal puts modal dialogs first, so they close before the forms
                // beneath them; ToList copies the set because closing changes OpenForms.
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f != App.Main).OrderBy(f => !f.Modal).ToList()) f.Close();
                Operator.Id = opId;
                Operator.Name = opName;
                Operator.Authorities = opAuts;
                App.Main.lbl_login.Text = login;
            });
            // Reverse order matters: the quick-entry test's spkcb delete selects ids from spzlb,
            // so it must run before the spzlb rows it looks up are gone.
            cleanup.AsEnumerable().Reverse().ToList().ForEach(s => Sql(s));
            // Puts back the default proxy that OpenQuickEntry and the upload test replace.
            WebRequest.DefaultWebProxy = proxy;
        }

        [Fact]
        public void AuthoritiesBlobRoundTripsAndTruncationThrows()
        {
            var auts = new List<string> { "销售订货单", "POS销售" };
            byte[] blob = Operator.TranslateToBytes(auts);
            Assert.Equal(auts, Operator.TranslateToAuts(blob));
            // The expected size reads as a 4-byte count, then per string a 4-byte length and its
            // UTF-8 bytes: 15 for the five characters of 销售订货单, 9 for the three letters and two
            // characters of POS销售.
            Assert.Equal(4 + 4 + 15 + 4 + 9, blob.Length);
            // A null blob gives an empty list rather than an exception.
            Assert.Empty(Operator.TranslateToAuts(null));
            // Dropping the last byte, or a two-byte input too short for the first four-byte field,
            // ends the read early.
            Assert.Throws<EndOfStreamException>(() => Operator.TranslateToAuts(blob.Take(blob.Length - 1).ToArray()));
            Assert.Throws<EndOfStreamException>(() => Operator.TranslateToAuts(new byte[] { 1, 0 }));
        }

        [Fact]
        public void GetInitialsGivesPinyinInitialsAndKeepsOtherCharacters()
        {
            Assert.Equal("NK", General.GetInitials("耐克"));
            // Only Chinese characters become initials; Latin letters keep their case, and digits,
            // spaces and symbols pass through unchanged.
            Assert.Equal("a%NK 1XHL", General.GetInitials("a%耐克 1鞋红L"));
        }

        [Fact]
        public void HsbWrapsHueAndClampsSaturationAndBrightness()
        {
            // Hue wraps modulo 360, so -10 gives 350 and 370 gives 10, while saturation and
            // brightness are clamped into 0..1.
            var c = new HsbColor(-10m, 1.5m, -0.2m);
            Assert.Equal(new[] { 350m, 1m, 0m }, new[] { c.Hue, c.Saturation, c.Brightness });
            Assert.Equal(10m, new HsbColor(370m, 0.5m, 0.5m).Hue);
            // Brightness 1.249 is clamped to 1, and with zero saturation that is pure white.
            Assert.Equal(Color.White.ToArgb(), new HsbColor(0m, 0m, 1.249m).ToRGB().ToArgb());
            Color back = new HsbColor(Color.RoyalBlue).ToRGB();
            // The round trip of RoyalBlue (65, 105, 225) may lose a little to rounding, so a total
            // channel error of 2 is allowed.
            Assert.True(Math.Abs(back.R - 65) + Math.Abs(back.G - 105) + Math.Abs(back.B - 225) <= 2, back.ToString());
        }

        [Fact]
        public void ThemeColourReachesThePaletteAndAnOpenLoginDialog()
        {
            // The dialog is opened before the colour changes, so the test shows a form already on
            // screen is recoloured, not only new ones.
            frmLogin dialog = Open<frmLogin>(() => Menu("更换操作员"));
            Color light = Theme.C_浅色调;
            try
            {
                App.Ui(() => Theme.SetThemeColor(Color.SeaGreen));
                Assert.Equal(Color.SeaGreen, Theme.C_主色调);
                Assert.NotEqual(light, Theme.C_浅色调);
                // The light shade keeps the main colour's hue within 3 degrees and sits at
                // brightness 0.9.
                Assert.True(Math.Abs(Theme.C_浅色调.GetHue() - Color.SeaGreen.GetHue()) < 3 && Math.Abs(Theme.C_浅色调.GetBrightness() - 0.9) < 0.01);
                Assert.Equal(Color.SeaGreen, App.Ui(() => F<Label>(dialog, "label3").BackColor));
                Assert.Equal(Theme.C_浅色调, App.Ui(() => dialog.BackColor));
            }
            finally
            {
                // Reset in finally so a failed assertion does not leave SeaGreen for later tests.
                App.Ui(() => Theme.SetThemeColor(Color.RoyalBlue));
            }
        }

        [Fact]
        public void ChangeOperatorChecksChoiceAndPasswordThenAppliesTheUser()
        {
            // A user whose password is 123 and whose only authority is 销售出库单, stored as the blob
            // TranslateToBytes makes.
            Sql("insert into yhmmb(xm,mm,qx) values(@p0,@p1,@p2)", "店员甲", "123", Operator.TranslateToBytes(new List<string> { "销售出库单" }));
            int id = App.Ui(() => Ins.Last_Insert_RowID());
            cleanup.Add("delete from yhmmb where id = " + id);
            // The sales panel is opened before the change so its buttons can be checked against
            // the new operator's authorities.
            Menu("销售");
            frmSales panel = App.Ui(() => App.Main.MdiChildren.OfType<frmSales>().Single());

            frmLogin dialog = Open<frmLogin>(() => Menu("更换操作员"));
            var user = F<ComboBox>(dialog, "cmb_user");
            var password = F<TextBox>(dialog, "txt_password");
            var ok = F<Button>(dialog, "btn_login");
            Assert.Contains("店员甲", App.Ui(() => user.Items.Cast<object>().Select(o => o.ToString()).ToList()));
            // With no user chosen, the click shows a message box, which AnswerMessageBox answers
            // with OK.
            App.Ui(() => user.SelectedIndex = -1);
            Assert.Contains("请选择操作员！", App.AnswerMessageBox(() => ok.PerformClick(), DialogResult.OK));

            App.Ui(() => { user.SelectedItem = user.Items.Cast<UserPassword>().Single(u => u.Id == id); password.Text = "12"; });
            Assert.Contains("密码错误，请重新输入密码！", App.AnswerMessageBox(() => ok.PerformClick(), DialogResult.OK));
            // A wrong password keeps the dialog open and leaves Operator.Id unchanged.
            Assert.True(App.Ui(() => dialog.Visible) && Operator.Id != id);

            App.Ui(() => { password.Text = "123"; ok.PerformClick(); });
            // The operator is read only after the dialog has hidden, which follows the successful
            // login.
            App.WaitFor(() => App.Ui(() => !dialog.Visible));
            Assert.Equal(new object[] { id, "店员甲", "销售出库单" }, new object[] { Operator.Id, Operator.Name, string.Join(",", Operator.Authorities) });
            Assert.Equal("操作员：店员甲", App.Ui(() => App.Main.lbl_login.Text));
            // The already open panel follows the new user: btn_xsckd, matching the one authority,
            // is enabled and btn_xsdhd is not.
            Assert.True(App.Ui(() => F<ImageButton>(panel, "btn_xsckd").Enabled && !F<ImageButton>(panel, "btn_xsdhd").Enabled));
        }

        [Fact]
        public void SalesPanelEnablesButtonsByAuthorityAndOpensOneWindowPerId()
        {
            // Set before the panel opens: with 销售订货单 and 商品库存, only btn_xsdhd and btn_spkc of the
            // six buttons are enabled.
            Operator.Authorities = new List<string> { "销售订货单", "商品库存" };
            Menu("销售");
            frmSales panel = App.Ui(() => App.Main.MdiChildren.OfType<frmSales>().Single());
            string[] buttons = { "btn_xsdhd", "btn_xsckd", "btn_possy", "btn_spkc", "btn_xsthd", "btn_xsskd" };
            Assert.Equal(new[] { true, false, false, true, false, false }, App.Ui(() => buttons.Select(b => F<ImageButton>(panel, b).Enabled).ToArray()));

            Click(F<ImageButton>(panel, "btn_xsdhd"));
            Click(F<ImageButton>(panel, "btn_spkc"));
            Assert.Equal("商品库存", App.Ui(() => App.Main.ActiveMdiChild.Text));
            // A second click brings the existing order window to the front instead of opening
            // another, so one frmSalesOrder and one frmStock remain.
            Click(F<ImageButton>(panel, "btn_xsdhd"));
            Form order = App.Ui(() => App.Main.MdiChildren.OfType<frmSalesOrder>().Single());
            Assert.Equal("销售订单", order.Text);
            Assert.Same(order, App.Ui(() => App.Main.ActiveMdiChild));
            Assert.Single(App.Ui(() => App.Main.MdiChildren.OfType<frmStock>().ToList()));
        }

        [Fact]
        public void QuickInputListsStylesOnceShowsVariantsAndHandsItemsToTheWindow()
        {
            // Two variants share style K1 and differ in ys and cm; the third is style K2.
            int red = Product("彪马", "卫衣", "件", "K1", "红", "L", "6900000000011", 50, 99);
            Product("彪马", "卫衣", "件", "K1", "蓝", "M", "6900000000012", 50, 99);
            int k2 = Product("彪马", "卫衣", "件", "K2", "红", "L", "6900000000013", 60, 120);
            Menu("销售");
            Click(App.Ui(() => F<ImageButton>(App.Main.MdiChildren.OfType<frmSales>().Single(), "btn_xsdhd")));
            frmSalesOrder order = App.Ui(() => App.Main.MdiChildren.OfType<frmSalesOrder>().Single());
            Menu("快捷输入法");
            frmInputHelper helper = Open<frmInputHelper>();
            var key = F<TextBox>(helper, "txt_key");
            Grid styles = F<Grid>(helper, "grid1"), variants = F<Grid>(helper, "grid2");

            App.Ui(() => key.Text = "BMWY");
            // BMWY matches the pinyin code, and the style grid lists each style once: three
            // products give two rows.
            Assert.Equal(new[] { "彪马|卫衣|件|K1", "彪马|卫衣|件|K2" }, Enumerable.Range(1, App.Ui(() => styles.Rows) - 1).Select(r => Row(styles, r)).OrderBy(s => s));
            int k1 = Enumerable.Range(1, 2).First(r => Row(styles, r).EndsWith("K1"));
            // Selecting the K1 row fills the variant grid with its two products plus the header,
            // hence 3 rows.
            App.Ui(() => styles.Range(k1, 0, k1, 0).SelectCells());
            // With the sales order as target, the fifth column is the selling price.
            Assert.Equal("售价", App.Ui(() => variants.Cell(0, 5).Text));
            Assert.Equal(new[] { red + "|BMWYJK1HL|红|L|99|" }, new[] { Row(variants, 1), Row(variants, 2) }.Where(s => s.Contains("红")));
            Assert.Equal(3, App.Ui(() => variants.Rows));

            App.Ui(() => key.Text = "6900000000013");
            // A full barcode finds the one product and sets its quantity to 1 at once, where
            // browsing a style leaves the quantity empty.
            Assert.Equal(new[] { "彪马|卫衣|件|K2", k2 + "|BMWYJK2HL|红|L|120|1" }, new[] { Row(styles, 1), Row(variants, 1) });
            App.Ui(() => F<Button>(helper, "btn_ok").PerformClick());
            // OK hands the row over to the open sales order: one data row with id, price 120 and
            // quantity 1.
            Assert.Equal(new[] { 2, k2 }, new[] { App.Ui(() => order.grid1.Rows), int.Parse(App.Ui(() => order.grid1.Cell(1, 1).Text)) });
            Assert.Equal("120|1", App.Ui(() => order.grid1.Cell(1, 2).Text + "|" + order.grid1.Cell(1, 3).Text));

            // Delete over the POS window goes to user32's PostMessage (the stand-in posts nothing) and is consumed.
            Click(App.Ui(() => F<ImageButton>(App.Main.MdiChildren.OfType<frmSales>().Single(), "btn_possy")));
            Assert.IsType<frmCashier>(App.Ui(() => App.Main.ActiveMdiChild));
            // True shows the key was handled; the next check shows the main form was not closed by
            // it.
            Assert.True((bool)App.Ui(() => Call(helper, "ProcessCmdKey", new Message(), Keys.Delete)));
            Assert.True(App.Ui(() => App.Main.Visible && !App.Main.IsDisposed));

            // Closing at a moved position and then showing a purchase order lets the reopened
            // helper show both that its position is kept and that its price column follows the new
            // target.
            App.Ui(() => { helper.Location = new Point(300, 200); helper.Close(); new frmPurchaseOrder().Show(); });
            Menu("快捷输入法");
            helper = Open<frmInputHelper>();
            Assert.Equal(new Point(300, 200), App.Ui(() => helper.Location));
            variants = F<Grid>(helper, "grid2");
            App.Ui(() => F<TextBox>(helper, "txt_key").Text = "6900000000013");
            // For a purchase order the column shows the purchase price, jj 60, instead of sj.
            Assert.Equal("进价|60", App.Ui(() => variants.Cell(0, 5).Text + "|" + variants.Cell(1, 5).Text));
        }

        [Fact]
        public void QuickInputPlusMinusChangeQuantityAndOnlyRowsWithOneAreHandedOver()
        {
            int black = Product("李宁", "短裤", "条", "K3", "黑", "S", "6900000000021", 20, 40);
            Product("李宁", "短裤", "条", "K3", "白", "S", "6900000000022", 20, 40);
            frmSalesDelivery window = App.Ui(() => { var w = new frmSalesDelivery(); w.Show(); return w; });
            // The helper is shown owned by the main form, with a sales delivery window already
            // open as its target.
            frmInputHelper helper = App.Ui(() => { var h = new frmInputHelper(); h.Show(App.Main); return h; });
            Grid variants = F<Grid>(helper, "grid2");
            App.Ui(() => F<TextBox>(helper, "txt_key").Text = "LNDK");
            int row = Enumerable.Range(1, 2).First(r => Row(variants, r).StartsWith(black + "|"));
            App.Ui(() => variants.Range(row, 0, row, 0).SelectCells());
            // From an empty quantity, Add, Add, Subtract, Add gives 1, 2, 1, 2.
            foreach (Keys k in new[] { Keys.Add, Keys.Add, Keys.Subtract, Keys.Add })
                App.Ui(() => Call(helper, "ProcessCmdKey", new Message(), k));
            Assert.Equal("2", App.Ui(() => variants.Cell(row, 6).Text));
            // Down from row 1 or Up from row 2 moves to the other variant row, so the new row is 3
            // - row.
            App.Ui(() => Call(helper, "frmInputHelper_KeyDown", null, new KeyEventArgs(row == 1 ? Keys.Down : Keys.Up)));
            Assert.Equal(3 - row, App.Ui(() => variants.ActiveCell.Row));
            App.Ui(() => F<Button>(helper, "btn_ok").PerformClick());
            // Only the black row reaches the window, with price 40 and quantity 2; the white row,
            // whose quantity was never set, is left out.
            Assert.Equal(new[] { black + "|40|2" }, Enumerable.Range(1, App.Ui(() => window.grid1.Rows) - 1).Select(r => Row(window.grid1, r)));
        }

        static frm_快捷录入商品资料 OpenQuickEntry(string proxy)
        {
            // Sets the proxy the quick entry form's web requests go through; the port-1 proxy is
            // used where the goods service should be out of reach.
            WebRequest.DefaultWebProxy = new WebProxy(proxy);
            Menu("商品资料");
            frmProducts list = App.Ui(() => App.Main.MdiChildren.OfType<frmProducts>().Single());
            var form = Open<frm_快捷录入商品资料>(() => list.Controls.OfType<Button>().Single(b => b.Text == "快捷录入").PerformClick());
            return form;
        }

        /// <summary>Types text into the cell and presses Enter there, as the grid passes it to the form.</summary>
        static KeyEventArgs Scan(frm_快捷录入商品资料 form, int row, string sptm)
        {
            // The same KeyEventArgs is returned so callers can see whether the handler set
            // Handled.
            var e = new KeyEventArgs(Keys.Enter);
            Grid g = F<Grid>(form, "grid1");
            // The cell gets focus before the handler runs, as it has while the user types.
            App.Ui(() => { g.Cell(row, 1).Text = sptm; g.Cell(row, 1).SetFocus(); Call(form, "grid1_KeyDown", g, e); });
            return e;
        }

        [Fact]
        public void QuickEntryRetypesShortBarcodesAndUpdatesKnownOnesOnlyWhenConfirmed()
        {
            // A known barcode whose spmc 旧名 must survive a Save that is cancelled.
            int known = Product("", "旧名", "件", "X9", "", "", "6955555555555", 1, 2);
            cleanup.Add("delete from spzlb where sptm = 6966666666666");
            cleanup.Add("delete from spkcb where spid in (select id from spzlb where sptm in (6955555555555, 6966666666666))");
            var form = OpenQuickEntry("http://127.0.0.1:1");
            Grid g = F<Grid>(form, "grid1");

            // A five-digit barcode is refused: the key is handled, all 5 characters are selected
            // for retyping, and no row is marked changed.
            KeyEventArgs e = Scan(form, 1, "12345");
            Assert.True(e.Handled);
            Assert.Equal(new[] { 0, 5 }, App.Ui(() => new[] { g.SelectionStart, g.SelectionLength }));
            Assert.Empty(F<List<int>>(form, "changedRows"));

            App.Ui(() => { g.Cell(1, 2).Text = "新品"; g.Cell(1, 7).Text = "3"; });
            Scan(form, 1, "6966666666666");
            App.Ui(() => g.Cell(2, 2).Text = "新名");
            Scan(form, 2, "6955555555555");
            // A new barcode's row is written once the next row is scanned, so 新品 is in the table
            // before any Save.
            Assert.Equal("新品", Sql("select spmc from spzlb where sptm = 6966666666666"));
            // Save asks about the known barcode; Cancel leaves 旧名 in place, while one spkcb row
            // for it in ckid 1 is found.
            Assert.Contains("6955555555555", App.AnswerMessageBox(() => F<Button>(form, "btn_save").PerformClick(), DialogResult.Cancel));
            Assert.Equal("旧名", Sql("select spmc from spzlb where id = @p0", known));
            Assert.Equal(1L, Sql("select count(*) from spkcb where spid = @p0 and ckid = 1", known));
        }

        [Fact]
        public void QuickEntryFillsFromTheGoodsServiceSavesScannedRowsAndUploads()
        {
            string store = Path.Combine(App.Folder, "goods-data.txt");
            File.WriteAllLines(store, new[] { "6911111111111|运动鞋|X1|双|100|200", "6922222222222|新名称|X2|件|30|60" });
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            // Binding port 0 and stopping the listener yields a free port for the goods service.
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            MethodInfo main = Type.GetType("GoodsData.Program, GoodsData").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
            new Thread(() => main.Invoke(null, new object[] { new[] { port.ToString(), store } })) { IsBackground = true }.Start();
            // Main runs on a background thread, so the test polls until a TCP connection succeeds
            // before using the service.
            App.WaitFor(() => { try { new TcpClient("127.0.0.1", port).Close(); return true; } catch (SocketException) { return false; } });

            cleanup.Add("delete from spzlb where spmc = 'filler'");
            while ((long)Sql("select ifnull(max(id),0) from spzlb") < 10) Sql("insert into spzlb(spmc) values('filler')");
            int old = Product("", "旧名称", "件", "X2", "", "", "6922222222222", 1, 2);
            Product("", "帽子", "顶", "X4", "", "", "6944444444444", 10, 100);
            Sql("insert into ckzlb(ckmc) values('分店')");
            long shop = (long)Sql("select max(id) from ckzlb");
            cleanup.Add("delete from ckzlb where id = " + shop);
            cleanup.Add("delete from spkcb where ckid = " + shop);
            cleanup.Add("delete from spzlb where sptm in (6911111111111, 6933333333333)");

            var form = OpenQuickEntry("http://127.0.0.1:" + port);
            Grid g = F<Grid>(form, "grid1");
            // The item text is the warehouse id and name joined by a dot, as in 12.分店 for id 12.
            App.Ui(() => F<ComboBox>(form, "cmb_ck").SelectedItem = shop + ".分店");
            Scan(form, 1, "6911111111111");
            Assert.Equal("6911111111111|运动鞋|X1|双|100|200|", Row(g, 1));
            // The service's line fills columns 2 to 6, and the active cell moves to column 7 for
            // the quantity.
            Assert.Equal(new Point(7, 1), App.Ui(() => new Point(g.ActiveCell.Col, g.ActiveCell.Row)));
            App.Ui(() => g.Cell(1, 7).Text = "5");
            // Nothing is written yet; the row is saved when the next barcode is scanned.
            Assert.Equal(0L, Sql("select count(*) from spzlb where sptm = 6911111111111"));

            Scan(form, 2, "6922222222222");
            long id = (long)Sql("select id from spzlb where sptm = 6911111111111 and spmc = '运动鞋' and sj = '200'");
            // Quantity 5 at jj 100 gives a stock row with sl 5 and je 500 in the chosen warehouse.
            Assert.Equal(1L, Sql("select count(*) from spkcb where spid = @p0 and ckid = @p1 and sl = 5 and je = 500", id, shop));
            DataGridView list = App.Ui(() => App.Main.MdiChildren.OfType<frmProducts>().Single().dataGridView1);
            // The new product is appended to the product list and made its current row.
            Assert.Equal(new[] { id, id }, App.Ui(() => new[] { Convert.ToInt64(list.Rows[list.Rows.Count - 1].Cells[0].Value), Convert.ToInt64(list.CurrentRow.Cells[0].Value) }));
            // Scanning a barcode the table already has fills the row from the service but does not
            // overwrite the stored name.
            Assert.Equal("旧名称", Sql("select spmc from spzlb where id = @p0", old));
            // A barcode the service does not know is typed in by hand, and saved with the rest.
            Assert.True(Scan(form, 3, "6933333333333").Handled);
            App.Ui(() => g.Cell(3, 2).Text = "手填");

            // Save asks about the known barcode; OK writes the service's 新名称, 30 and 60 over it
            // and adds its stock row for the warehouse.
            Assert.Contains("6922222222222", App.AnswerMessageBox(() => F<Button>(form, "btn_save").PerformClick(), DialogResult.OK));
            Assert.Equal("新名称|30|60", Sql("select spmc || '|' || jj || '|' || sj from spzlb where id = @p0", old));
            Assert.Equal(1L, Sql("select count(*) from spkcb where spid = @p0 and ckid = @p1", old, shop));
            Assert.Equal("手填", Sql("select spmc from spzlb where sptm = 6933333333333"));

            App.Ui(() => F<Button>(form, "button1").PerformClick());
            // button1 uploads products to the service, which writes them to the store file with
            // prices to two decimals.
            Assert.Contains("6944444444444|帽子|X4|顶|80.00|100.00", File.ReadAllLines(store));
            // With the service out of reach the upload fails, and the shared command stays usable.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:1");
            Assert.ThrowsAny<Exception>(() => App.Ui(() => F<Button>(form, "button1").PerformClick()));
            Assert.Equal("手填", Sql("select spmc from spzlb where sptm = 6933333333333"));
        }
    }
}
