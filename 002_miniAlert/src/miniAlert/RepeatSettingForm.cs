using System;
using System.Windows.Forms;

namespace miniAlert
{
    /// <summary>
    /// 重复设置：不重复、每周或每月的哪几天。
    /// </summary>
    public class RepeatSettingForm : System.Windows.Forms.Form
    {
        public RadioButton radio_NoRepeat = new RadioButton();
        public RadioButton radio_RepeatWeek = new RadioButton();
        public RadioButton radio_repeatMonth = new RadioButton();
        public string sRepeatData = "";
        public RepeatSettingForm()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.Name = "RepeatSettingForm";
            this.Text = "重复设置";
        }
    }
}
