using System;
using System.Windows.Forms;

namespace miniAlert
{
    /// <summary>
    /// 回复意见。
    /// </summary>
    public class ReplyForm : System.Windows.Forms.Form
    {
        public string sUrl = "";
        public string sType = "";
        public TextBox textBox_copyTo = new TextBox();
        public ReplyForm()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.Name = "ReplyForm";
            this.Text = "回复";
        }
    }
}
