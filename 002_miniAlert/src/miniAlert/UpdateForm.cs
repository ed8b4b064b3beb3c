using System;
using System.Windows.Forms;

namespace miniAlert
{
    /// <summary>
    /// 下载新版本的文件。
    /// </summary>
    public class UpdateForm : System.Windows.Forms.Form
    {
        public string sFileList = "";
        public UpdateForm()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.Name = "UpdateForm";
            this.Text = "小秘书升级";
        }
    }
}
