/*
 * Shows chat log files: selecting a row in the left list loads the file of that name from the
 * msglog folder under Form1.mainPath. Nothing in this class fills the list.
 */
using System;
using System.Windows.Forms;

namespace miniAlert
{
    /// <summary>
    /// 聊天记录：左边列出与某人的记录文件，选中后在右边显示。
    /// </summary>
    public class MessageLogForm : System.Windows.Forms.Form
    {
        public ListView listView1;
        private ColumnHeader columnHeader1;
        public RichTextBox richTextBox1;

        public MessageLogForm()
        {
            InitializeComponent();
        }

        private void listView1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedIndexChanged also fires when a row is deselected, so the count check avoids
            // indexing an empty selection.
            if (listView1.SelectedItems.Count > 0)
                richTextBox1.LoadFile(Form1.mainPath + "\\msglog\\" + listView1.SelectedItems[0].Text);
        }

        private void InitializeComponent()
        {
            this.listView1 = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.richTextBox1 = new System.Windows.Forms.RichTextBox();
            this.SuspendLayout();
            // 
            // listView1
            // 
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this.listView1.Dock = System.Windows.Forms.DockStyle.Left;
            this.listView1.FullRowSelect = true;
            this.listView1.HideSelection = false;
            this.listView1.MultiSelect = false;
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(160, 400);
            this.listView1.TabIndex = 0;
            this.listView1.View = System.Windows.Forms.View.Details;
            this.listView1.SelectedIndexChanged += new System.EventHandler(this.listView1_SelectedIndexChanged);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "记录文件";
            this.columnHeader1.Width = 150;
            // 
            // richTextBox1
            // 
            this.richTextBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.ReadOnly = true;
            this.richTextBox1.TabIndex = 1;
            this.richTextBox1.Text = "";
            // 
            // MessageLogForm
            // 
            this.ClientSize = new System.Drawing.Size(600, 400);
            this.Controls.Add(this.richTextBox1);
            this.Controls.Add(this.listView1);
            this.Name = "MessageLogForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "聊天记录";
            this.ResumeLayout(false);
        }
    }
}
