using System;
using System.Windows.Forms;

namespace miniAlert
{
    /// <summary>
    /// 文件接收记录。
    /// </summary>
    public class FileTransferLogForm : System.Windows.Forms.Form
    {
        public WebBrowser webBrowser1 = new WebBrowser();
        public void Init()
        {
        }
        public FileTransferLogForm()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.Name = "FileTransferLogForm";
            this.Text = "文件接收记录";
        }
    }
}
