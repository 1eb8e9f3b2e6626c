using System.Data;
using System.Windows.Forms;

namespace ExcelPlus
{
    /// <summary>
    /// 商品资料：列出 spzlb，快捷录入打开 frm_快捷录入商品资料
    /// </summary>
    public class frmProducts : MdiChildForm
    {
        internal DataGridView dataGridView1;

        public frmProducts()
            : base(WindowId.pic商品资料)
        {
            Text = "商品资料";
            dataGridView1 = new DataGridView();
            dataGridView1.Dock = DockStyle.Fill;
            dataGridView1.ReadOnly = true;
            // With no new-row placeholder, Rows.Count - 1 in SelectLastRow is the last real
            // record.
            dataGridView1.AllowUserToAddRows = false;
            dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            Button btn_kjlr = new Button();
            btn_kjlr.Dock = DockStyle.Top;
            btn_kjlr.Text = "快捷录入";
            btn_kjlr.Click += (s, e) => new frm_快捷录入商品资料(this).ShowDialog(this);
            // The fill grid is added before the top button, so docking gives the button its strip
            // first.
            Controls.Add(dataGridView1);
            Controls.Add(btn_kjlr);
            LoadDataTable();
        }

        /// <summary>
        /// Rebuilds the table and rebinds it, so selection and scroll position reset. Call
        /// SelectLastRow afterwards to show the newest record.
        /// </summary>
        public void LoadDataTable()
        {
            DataTable table = new DataTable();
            Ins.cmd.CommandText = "select * from spzlb";
            Ins.reader = Ins.cmd.ExecuteReader();
            // 列不带类型，同一列可能既有数字又有文本，所以按 object 装入
            for (int i = 0; i < Ins.reader.FieldCount; i++)
            {
                table.Columns.Add(Ins.reader.GetName(i), typeof(object));
            }
            while (Ins.reader.Read())
            {
                object[] values = new object[Ins.reader.FieldCount];
                Ins.reader.GetValues(values);
                table.Rows.Add(values);
            }
            // The shared reader must be closed before Ins.cmd runs another command.
            Ins.reader.Close();
            dataGridView1.DataSource = table;
        }

        public void SelectLastRow()
        {
            int last = dataGridView1.Rows.Count - 1;
            if (last >= 0)
            {
                dataGridView1.CurrentCell = dataGridView1.Rows[last].Cells[0];
                dataGridView1.Rows[last].Selected = true;
            }
        }
    }
}
