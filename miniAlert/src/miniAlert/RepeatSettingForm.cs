/*
 * Edits a repeat rule held in sRepeatData. The caller sets the string and checks a radio button
 * before showing. Load ticks the matching days, and OK rebuilds the string from the chosen list,
 * or clears it for no repeat.
 */
using System;
using System.Windows.Forms;

namespace miniAlert
{
    /// <summary>
    /// 重复设置：不重复、每周或每月的哪几天。
    /// </summary>
    public class RepeatSettingForm : System.Windows.Forms.Form
    {
        public RadioButton radio_NoRepeat;
        public RadioButton radio_RepeatWeek;
        public RadioButton radio_repeatMonth;
        private CheckedListBox checkedListBox_week;
        private CheckedListBox checkedListBox_month;
        private Button button_ok;
        private Button button_cancel;
        // 前两个字是重复方式，后面是逗号分隔的日子，例如“每周一,三”、“每月1,15”
        public string sRepeatData = "";

        public RepeatSettingForm()
        {
            InitializeComponent();
        }

        private void RepeatSettingForm_Load(object sender, EventArgs e)
        {
            // The list is chosen by the radio button, not by the prefix of sRepeatData. The caller
            // must check the matching radio before Load runs, or the month list is used.
            CheckedListBox list = radio_RepeatWeek.Checked ? checkedListBox_week : checkedListBox_month;
            if (sRepeatData.Length > 2)
            {
                // Substring(2) drops the two-character prefix. For "每月1,15" the parts "1" and "15"
                // tick those items, and parts not in the list are skipped.
                foreach (string sDay in sRepeatData.Substring(2).Split(','))
                {
                    int i = list.Items.IndexOf(sDay);
                    if (i != -1)
                        list.SetItemChecked(i, true);
                }
            }
            // Called directly so that only the checked radio's list is enabled for the initial
            // state.
            radio_CheckedChanged(null, null);
        }

        private void radio_CheckedChanged(object sender, EventArgs e)
        {
            checkedListBox_week.Enabled = radio_RepeatWeek.Checked;
            checkedListBox_month.Enabled = radio_repeatMonth.Checked;
        }

        private void button_ok_Click(object sender, EventArgs e)
        {
            sRepeatData = "";
            if (!radio_NoRepeat.Checked)
            {
                CheckedListBox list = radio_RepeatWeek.Checked ? checkedListBox_week : checkedListBox_month;
                // Returning without setting DialogResult keeps the dialog open so a day can be
                // ticked.
                if (list.CheckedItems.Count == 0)
                {
                    CommonTools.msgbox("请选择在哪几天重复", "", "info");
                    return;
                }
                string[] aDays = new string[list.CheckedItems.Count];
                // CheckedItems keeps list order, so ticking 三 and then 一 still gives "每周一,三".
                list.CheckedItems.CopyTo(aDays, 0);
                sRepeatData = (radio_RepeatWeek.Checked ? "每周" : "每月") + string.Join(",", aDays);
            }
            this.DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.radio_NoRepeat = new System.Windows.Forms.RadioButton();
            this.radio_RepeatWeek = new System.Windows.Forms.RadioButton();
            this.radio_repeatMonth = new System.Windows.Forms.RadioButton();
            this.checkedListBox_week = new System.Windows.Forms.CheckedListBox();
            this.checkedListBox_month = new System.Windows.Forms.CheckedListBox();
            this.button_ok = new System.Windows.Forms.Button();
            this.button_cancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // radio_NoRepeat
            // 
            this.radio_NoRepeat.AutoSize = true;
            this.radio_NoRepeat.Checked = true;
            this.radio_NoRepeat.Location = new System.Drawing.Point(12, 12);
            this.radio_NoRepeat.Name = "radio_NoRepeat";
            this.radio_NoRepeat.Text = "不重复";
            this.radio_NoRepeat.CheckedChanged += new System.EventHandler(this.radio_CheckedChanged);
            // 
            // radio_RepeatWeek
            // 
            this.radio_RepeatWeek.AutoSize = true;
            this.radio_RepeatWeek.Location = new System.Drawing.Point(12, 38);
            this.radio_RepeatWeek.Name = "radio_RepeatWeek";
            this.radio_RepeatWeek.Text = "每周重复，在星期：";
            this.radio_RepeatWeek.CheckedChanged += new System.EventHandler(this.radio_CheckedChanged);
            // 
            // checkedListBox_week
            // 
            this.checkedListBox_week.CheckOnClick = true;
            this.checkedListBox_week.ColumnWidth = 44;
            this.checkedListBox_week.Items.AddRange(new object[] {
            "一", "二", "三", "四", "五", "六", "日"});
            this.checkedListBox_week.Location = new System.Drawing.Point(30, 62);
            this.checkedListBox_week.MultiColumn = true;
            this.checkedListBox_week.Name = "checkedListBox_week";
            this.checkedListBox_week.Size = new System.Drawing.Size(320, 24);
            // 
            // radio_repeatMonth
            // 
            this.radio_repeatMonth.AutoSize = true;
            this.radio_repeatMonth.Location = new System.Drawing.Point(12, 96);
            this.radio_repeatMonth.Name = "radio_repeatMonth";
            this.radio_repeatMonth.Text = "每月重复，在这几号：";
            this.radio_repeatMonth.CheckedChanged += new System.EventHandler(this.radio_CheckedChanged);
            // 
            // checkedListBox_month
            // 
            this.checkedListBox_month.CheckOnClick = true;
            this.checkedListBox_month.ColumnWidth = 44;
            this.checkedListBox_month.Items.AddRange(new object[] {
            "1", "2", "3", "4", "5", "6", "7", "8", "9", "10", "11", "12", "13", "14", "15", "16",
            "17", "18", "19", "20", "21", "22", "23", "24", "25", "26", "27", "28", "29", "30", "31"});
            this.checkedListBox_month.Location = new System.Drawing.Point(30, 120);
            this.checkedListBox_month.MultiColumn = true;
            this.checkedListBox_month.Name = "checkedListBox_month";
            this.checkedListBox_month.Size = new System.Drawing.Size(320, 84);
            // 
            // button_ok
            // 
            this.button_ok.Location = new System.Drawing.Point(194, 216);
            this.button_ok.Name = "button_ok";
            this.button_ok.Size = new System.Drawing.Size(75, 25);
            this.button_ok.Text = "确定";
            this.button_ok.Click += new System.EventHandler(this.button_ok_Click);
            // 
            // button_cancel
            // 
            this.button_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_cancel.Location = new System.Drawing.Point(275, 216);
            this.button_cancel.Name = "button_cancel";
            this.button_cancel.Size = new System.Drawing.Size(75, 25);
            this.button_cancel.Text = "取消";
            // 
            // RepeatSettingForm
            // 
            this.AcceptButton = this.button_ok;
            this.CancelButton = this.button_cancel;
            this.ClientSize = new System.Drawing.Size(364, 253);
            this.Controls.Add(this.radio_NoRepeat);
            this.Controls.Add(this.radio_RepeatWeek);
            this.Controls.Add(this.checkedListBox_week);
            this.Controls.Add(this.radio_repeatMonth);
            this.Controls.Add(this.checkedListBox_month);
            this.Controls.Add(this.button_ok);
            this.Controls.Add(this.button_cancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RepeatSettingForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "重复设置";
            this.Load += new System.EventHandler(this.RepeatSettingForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
