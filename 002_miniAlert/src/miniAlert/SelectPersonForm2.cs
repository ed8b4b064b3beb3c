using System;
using System.Windows.Forms;

namespace miniAlert
{
    /// <summary>
    /// 选择相关人员。
    /// </summary>
    public class SelectPersonForm2 : System.Windows.Forms.Form
    {
        public string selectedPersons = "";
        public ListBox listBox1 = new ListBox();
        public SelectPersonForm2()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.Name = "SelectPersonForm2";
            this.Text = "选择人员";
        }
    }
}
