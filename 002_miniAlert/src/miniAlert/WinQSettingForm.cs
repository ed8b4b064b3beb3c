using System;
using System.Windows.Forms;

namespace miniAlert
{
    /// <summary>
    /// 即时通讯的设置。
    /// </summary>
    public class WinQSettingForm : System.Windows.Forms.Form
    {

        public WinQSettingForm()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.Name = "WinQSettingForm";
            this.Text = "设置";
        }
    }
}
