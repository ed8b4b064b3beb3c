/*
 * Picks people from the address book. Load puts the preset names in listBox1, builds a department
 * tree from 组织架构.xml, and keeps 通讯录.xml in xmlPerson. Selecting a department lists its people in
 * listBox2, and add or remove moves names into or out of listBox1. The caller reads listBox1 after
 * OK.
 */
using System;
using System.Windows.Forms;
using System.Xml;

namespace miniAlert
{
    /// <summary>
    /// 选择相关人员：从下载的通讯录里按部门挑人，选中的人在 listBox1 里。
    /// </summary>
    public class SelectPersonForm2 : System.Windows.Forms.Form
    {
        // 逗号分隔的已选人员，打开时放进 listBox1
        public string selectedPersons = "";
        public ListBox listBox1;
        private TreeView treeView1;
        private ListBox listBox2;
        private Button button_add;
        private Button button_remove;
        private Button button_ok;
        private Button button_cancel;
        private XmlDocument xmlPerson;

        public SelectPersonForm2()
        {
            InitializeComponent();
        }

        private void SelectPersonForm2_Load(object sender, EventArgs e)
        {
            // Checking for "" avoids adding one empty item, because splitting an empty string
            // yields a single empty element.
            string sPersons = CommonTools.VerifyCommaString(selectedPersons);
            if (sPersons != "")
                listBox1.Items.AddRange(sPersons.Split(','));
            try
            {
                XmlDocument xmlDept = new XmlDocument();
                xmlDept.Load(Form1.mainPath + "\\AddressBook\\组织架构.xml");
                xmlPerson = new XmlDocument();
                xmlPerson.Load(Form1.mainPath + "\\AddressBook\\通讯录.xml");
                foreach (XmlNode node in xmlDept.SelectNodes("/NAMES/DEPT"))
                    AddTreeNode(node.InnerText);
                // Nodes.Find searches keys, which are full department names. Setting SelectedNode
                // raises AfterSelect, so the user's department is listed at once.
                TreeNode[] current = treeView1.Nodes.Find(Form1.g_userCurrentDepartment, true);
                if (current.Length > 0)
                    treeView1.SelectedNode = current[0];
            }
            catch (Exception ex)
            {
                CommonTools.msgbox("无法读取通讯录：" + ex.Message, "", "");
            }
        }

        // 节点的 Key 是部门全名，文字是最后一级的名称
        private TreeNode AddTreeNode(string sDept)
        {
            // Returning an existing node keeps each department once, even when it is reached both
            // from its own entry and through a child.
            TreeNode[] found = treeView1.Nodes.Find(sDept, true);
            if (found.Length > 0)
                return found[0];
            int pos = sDept.LastIndexOf("\\");
            // Missing parents are created first. For "A\B\C" this ensures "A\B", which ensures
            // "A", and then adds key "A\B\C" with text "C".
            TreeNodeCollection nodes = pos == -1 ? treeView1.Nodes : AddTreeNode(sDept.Substring(0, pos)).Nodes;
            return nodes.Add(sDept, sDept.Substring(pos + 1));
        }

        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            listBox2.Items.Clear();
            // FullPath joins node texts with the tree's PathSeparator, a backslash by default. The
            // result equals the full department key matched against the name attribute.
            foreach (XmlNode node in xmlPerson.SelectNodes("/NAMES/DEPT[@name='" + e.Node.FullPath + "']/P/N"))
                listBox2.Items.Add(node.InnerText);
        }

        private void button_add_Click(object sender, EventArgs e)
        {
            foreach (object name in listBox2.SelectedItems)
            {
                // Contains stops a name from being added twice.
                if (!listBox1.Items.Contains(name))
                    listBox1.Items.Add(name);
            }
        }

        private void button_remove_Click(object sender, EventArgs e)
        {
            // Removes the first selected item until none remain, so SelectedItems is never
            // enumerated while it changes.
            while (listBox1.SelectedItems.Count > 0)
                listBox1.Items.Remove(listBox1.SelectedItems[0]);
        }

        private void InitializeComponent()
        {
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.listBox2 = new System.Windows.Forms.ListBox();
            this.button_add = new System.Windows.Forms.Button();
            this.button_remove = new System.Windows.Forms.Button();
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.button_ok = new System.Windows.Forms.Button();
            this.button_cancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // treeView1
            // 
            this.treeView1.HideSelection = false;
            this.treeView1.Location = new System.Drawing.Point(12, 12);
            this.treeView1.Name = "treeView1";
            this.treeView1.Size = new System.Drawing.Size(180, 300);
            this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterSelect);
            // 
            // listBox2
            // 
            this.listBox2.Location = new System.Drawing.Point(198, 12);
            this.listBox2.Name = "listBox2";
            this.listBox2.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.listBox2.Size = new System.Drawing.Size(130, 300);
            this.listBox2.DoubleClick += new System.EventHandler(this.button_add_Click);
            // 
            // button_add
            // 
            this.button_add.Location = new System.Drawing.Point(334, 120);
            this.button_add.Name = "button_add";
            this.button_add.Size = new System.Drawing.Size(75, 25);
            this.button_add.Text = "添加 >>";
            this.button_add.Click += new System.EventHandler(this.button_add_Click);
            // 
            // button_remove
            // 
            this.button_remove.Location = new System.Drawing.Point(334, 151);
            this.button_remove.Name = "button_remove";
            this.button_remove.Size = new System.Drawing.Size(75, 25);
            this.button_remove.Text = "<< 删除";
            this.button_remove.Click += new System.EventHandler(this.button_remove_Click);
            // 
            // listBox1
            // 
            this.listBox1.Location = new System.Drawing.Point(415, 12);
            this.listBox1.Name = "listBox1";
            this.listBox1.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.listBox1.Size = new System.Drawing.Size(130, 300);
            this.listBox1.DoubleClick += new System.EventHandler(this.button_remove_Click);
            // 
            // button_ok
            // 
            this.button_ok.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button_ok.Location = new System.Drawing.Point(389, 322);
            this.button_ok.Name = "button_ok";
            this.button_ok.Size = new System.Drawing.Size(75, 25);
            this.button_ok.Text = "确定";
            // 
            // button_cancel
            // 
            this.button_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_cancel.Location = new System.Drawing.Point(470, 322);
            this.button_cancel.Name = "button_cancel";
            this.button_cancel.Size = new System.Drawing.Size(75, 25);
            this.button_cancel.Text = "取消";
            // 
            // SelectPersonForm2
            // 
            this.CancelButton = this.button_cancel;
            this.ClientSize = new System.Drawing.Size(557, 359);
            this.Controls.Add(this.treeView1);
            this.Controls.Add(this.listBox2);
            this.Controls.Add(this.button_add);
            this.Controls.Add(this.button_remove);
            this.Controls.Add(this.listBox1);
            this.Controls.Add(this.button_ok);
            this.Controls.Add(this.button_cancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelectPersonForm2";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "选择人员";
            this.Load += new System.EventHandler(this.SelectPersonForm2_Load);
            this.ResumeLayout(false);
        }
    }
}
