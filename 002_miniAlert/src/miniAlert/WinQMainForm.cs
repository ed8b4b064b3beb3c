using System;
using System.Windows.Forms;

namespace miniAlert
{
    /// <summary>
    /// 网页消息。
    /// </summary>
    public class WinQMainForm : System.Windows.Forms.Form
    {
        public void HandleNewMessage(string json, bool fFrom)
        {
        }
        public void OpenSession(string userName, string groupId)
        {
        }
        public void ActivateUserTab(string userName)
        {
        }
        public WinQMainForm()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.Name = "WinQMainForm";
            this.Text = "消息";
        }
    }
}
