using System;
using System.Windows.Forms;

namespace miniAlert
{
    /// <summary>
    /// 回复论坛主题。
    /// </summary>
    public class ReplyBBSForm : System.Windows.Forms.Form
    {
        public string sUrl = "";
        public TextBox textBox_copyTo = new TextBox();
        public ReplyBBSForm()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.Name = "ReplyBBSForm";
            this.Text = "论坛回复";
        }
    }
}
