using System;
using System.Windows.Forms;

namespace miniAlert
{
    /// <summary>
    /// 发送文件。
    /// </summary>
    public class FileTransferForm : System.Windows.Forms.Form
    {
        public string[] FileNames;
        public string sendTo = "";
        public FileTransferForm()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.Name = "FileTransferForm";
            this.Text = "发送文件";
        }
    }
}
