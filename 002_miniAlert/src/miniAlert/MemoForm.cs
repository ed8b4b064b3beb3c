using System;
using System.Windows.Forms;

namespace miniAlert
{
    /// <summary>
    /// 写邮件。
    /// </summary>
    public class MemoForm : System.Windows.Forms.Form
    {
        public TextBox textBox_sendTo = new TextBox();
        public TextBox textBox_title = new TextBox();
        public string sFileName = "";
        public MemoForm()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.Name = "MemoForm";
            this.Text = "写邮件";
        }
    }
}
