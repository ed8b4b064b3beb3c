using System;
using System.Windows.Forms;

namespace miniAlert
{
    /// <summary>
    /// 聊天记录。
    /// </summary>
    public class MessageLogForm : System.Windows.Forms.Form
    {
        public ListView listView1 = new ListView();
        public MessageLogForm()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.Name = "MessageLogForm";
            this.Text = "聊天记录";
        }
    }
}
