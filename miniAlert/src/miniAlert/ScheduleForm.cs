/*
 * Edits a single schedule entry in a modal dialog. Load fills the controls from the ITEM in
 * schedule.xml whose UNID equals sID, and the two CheckedChanged handlers keep the time pickers
 * and alert panel enabled to match their boxes. On OK, button_ok_Click checks that an alert has a
 * start time, then UpdateScheduleToServer URL-encodes the fields into one POST through xHttp.
 * DialogResult becomes OK only when that post returns true. sID is the state shared between both
 * ends: it selects the XML node and forms the document segment of the save URL.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using GarvoTec;
using System.Xml;
using System.Windows.Forms;
using System.Web;

namespace miniAlert
{
    /// <summary>
    /// Dialog that loads one diary entry from schedule.xml by sID into the controls, and posts the
    /// edited fields back to the server on OK.
    /// </summary>
    public class ScheduleForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// sID stays "" for a new entry, which makes Load skip reading any stored entry.
        /// </summary>
        public ScheduleForm()
        {
            xmldoc = null;
            xHttp = new GarvoTec.HttpTool();
            sID = "";
            InitializeComponent();
        }

        /// <summary>
        /// A caller may hand in an already loaded document; otherwise Load reads schedule.xml from
        /// Form1.mainPath.
        /// </summary>
        public XmlDocument xmldoc;
        /// <summary>
        /// Used twice: inside the XPath in Load and as the path segment before "?SaveDocument" in
        /// the save URL, so an empty value posts to ".../schedule.nsf/0/?SaveDocument".
        /// </summary>
        public string sID;
        /// <summary>
        /// Built in the constructor and used only for the single POST in UpdateScheduleToServer.
        /// </summary>
        public GarvoTec.HttpTool xHttp;
        private System.Windows.Forms.Button button_selectPerson;
        private System.Windows.Forms.RadioButton radio_typeElse;
        private System.Windows.Forms.TextBox textBox_relatePerson;
        private System.Windows.Forms.RadioButton radio_typeTodo;
        private System.Windows.Forms.Button button_ok;
        private System.Windows.Forms.RadioButton radio_typeMemo;
        private System.Windows.Forms.RadioButton radio_typeMeeting;
        private System.Windows.Forms.CheckBox checkBox_needAlert;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox checkBox_alertPopup;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Button button_cancel;
        private System.Windows.Forms.CheckBox checkBox_alertSMS;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.ComboBox comboBox_preAlertType;
        private System.Windows.Forms.NumericUpDown numericUpDown_preAlertTime;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.CheckBox checkBox_needStartTime;
        private System.Windows.Forms.DateTimePicker EndTime;
        private System.Windows.Forms.DateTimePicker StartTime;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label_status;
        private System.Windows.Forms.Label label_periodic;
        private System.Windows.Forms.DateTimePicker dateTimePicker1;
        private System.Windows.Forms.TextBox textBox_appointmentTitle;
        private System.Windows.Forms.Panel panel_moreOption;
        /// <summary>
        /// InitializeComponent never assigns this, so Dispose's null check skips it and only the
        /// base dispose runs.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region ground code

        /// <summary>
        /// Seeds the picker with the current text, then rebuilds the field from the picker's list.
        /// For example, items A and B give "A,B".
        /// </summary>
        private void button_selectPerson_Click(object sender, System.EventArgs e)
        {
            SelectPersonForm2 dlg = new SelectPersonForm2();
            // Hands over the current comma-joined text so the picker can start from the existing
            // selection.
            dlg.selectedPersons = textBox_relatePerson.Text;
            
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // Reads the list of the dialog after it has closed; the control and its items are
                // still reachable.
                int nContacts = dlg.listBox1.Items.Count;
                string strContactUnionString = "";
                for (int i = 0; i < nContacts; i++)
                {
                    // Each item adds its text and a comma, so n items give n commas before the
                    // trim below.
                    strContactUnionString = strContactUnionString + dlg.listBox1.Items[i].ToString() + ",";
                }

                // Strips the trailing comma. An empty list leaves the field as it was, even after
                // OK.
                if (strContactUnionString != "")
                    this.textBox_relatePerson.Text = strContactUnionString.Substring(0, strContactUnionString.Length - 1);
            }

        }

        private void ScheduleForm_Load(object sender, System.EventArgs e)
        {
            // Clears the designer's placeholder "label7" so nothing shows until a save starts.
            label_status.Text = "";
            // Set before the early return so new entries also have a selected unit;
            // UpdateScheduleToServer calls SelectedItem.ToString(), which throws on null.
            comboBox_preAlertType.SelectedIndex = 0;

            textBox_appointmentTitle.Focus();
            if (sID == "")
                return;
            try
            {
                // A caller-supplied document is reused. Otherwise the file is read once and kept
                // in the public field, so a later Load on the same instance skips the disk.
                if (xmldoc == null)
                {
                    xmldoc = new XmlDocument();
                    // A missing or malformed file throws into the catch, which shows the message;
                    // the dialog still opens with designer defaults.
                    xmldoc.Load(Form1.mainPath + "\\schedule.xml");
                }
                DateTime dtDate;
                // Takes the first ITEM under SCHEDULE whose UNID child equals sID. No match leaves
                // every control at its default and shows no message.
                System.Xml.XmlNode aSchedule = xmldoc.SelectSingleNode("/SCHEDULE/ITEM[UNID='" + this.sID + "']");
                if (aSchedule != null)
                {
                    // Child positions are fixed: 0 title, 1 date, 2 start, 3 end, 4 type, 5
                    // related persons, 6 alert settings, 8 period. Reordering the XML breaks every
                    // read below.
                    if (aSchedule.ChildNodes[8].InnerText != "")
                    {
                        string sPeriod = aSchedule.ChildNodes[8].InnerText;
                        // Drops the last 33 characters. A shorter value throws here and is
                        // reported by the catch below.
                        sPeriod = sPeriod.Substring(0, sPeriod.Length - 33);
                        sPeriod = sPeriod.Replace('|', ' ');
                        // Weekly periods map digits 1–7 to day names, with 1 as Sunday. Every
                        // digit in the text is replaced, not only day numbers. For example,
                        // "每周|1|3" becomes "每周 日 二".
                        if (sPeriod.IndexOf("每周") != -1)
                        {
                            sPeriod = sPeriod.Replace("1", "日");
                            sPeriod = sPeriod.Replace("2", "一");
                            sPeriod = sPeriod.Replace("3", "二");
                            sPeriod = sPeriod.Replace("4", "三");
                            sPeriod = sPeriod.Replace("5", "四");
                            sPeriod = sPeriod.Replace("6", "五");
                            sPeriod = sPeriod.Replace("7", "六");
                        }
                        // The designer hides this label, so only periodic entries ever show it.
                        label_periodic.Visible = true;
                        label_periodic.Text = "提示：此为周期性任务，" + sPeriod + " 执行";
                    }
                    // A stored start time ticks the checkbox, and its CheckedChanged handler
                    // enables both pickers.
                    if (aSchedule.ChildNodes[2].InnerText != "")
                    {
                        // The picker's custom format is HH:mm, so only the time part of the stored
                        // value is shown.
                        this.StartTime.Text = aSchedule.ChildNodes[2].InnerText;
                        checkBox_needStartTime.Checked = true;
                    }
                    // The end time is loaded without ticking the checkbox, so an entry with an end
                    // but no start keeps both pickers disabled.
                    if (aSchedule.ChildNodes[3].InnerText != "")
                        this.EndTime.Text = aSchedule.ChildNodes[3].InnerText;

                    textBox_appointmentTitle.Text = aSchedule.ChildNodes[0].InnerText;
                    dtDate = CommonTools.TextToDate(aSchedule.ChildNodes[1].InnerText);
                    // A year of 1 means no usable date, so the picker keeps its current value.
                    if (dtDate.Year != 1)
                        this.dateTimePicker1.Value = dtDate;

                    this.textBox_relatePerson.Text = aSchedule.ChildNodes[5].InnerText;

                    // The panel is disabled explicitly because the checkbox starts unchecked, so
                    // setting it false raises no CheckedChanged.
                    if (aSchedule.ChildNodes[6].InnerText == "")
                    {
                        // On this path the channel boxes keep their designer defaults, both
                        // checked, and the unit stays at index 0.
                        checkBox_needAlert.Checked = false;
                        panel_moreOption.Enabled = false;
                    }
                    else
                    {
                        // The lead time is the second '|' part. If it isn't a number, or exceeds
                        // the spinner's 1000 maximum, this throws into the catch. With no '|', it
                        // falls back to 5.
                        string[] alertParts = aSchedule.ChildNodes[6].InnerText.Split('|');

                        // Worked example: "sms|30|day" splits into three parts, so the spinner
                        // gets 30; the checks below tick SMS, untick popup and pick index 1.
                        if (alertParts.Length > 1)
                            this.numericUpDown_preAlertTime.Value = int.Parse(alertParts[1]);
                        else
                            this.numericUpDown_preAlertTime.Value = 5;

                        // Going from unchecked to checked raises CheckedChanged, which enables
                        // panel_moreOption.
                        checkBox_needAlert.Checked = true;
                        // Channels and unit are found by substring anywhere in the whole field,
                        // not by position.
                        this.checkBox_alertSMS.Checked = !(aSchedule.ChildNodes[6].InnerText.IndexOf("sms") == -1);
                        this.checkBox_alertPopup.Checked = !(aSchedule.ChildNodes[6].InnerText.IndexOf("popup") == -1);
                        // Index 0 is 分钟 and index 1 is 天, in the order the designer adds the
                        // items.
                        this.comboBox_preAlertType.SelectedIndex = (aSchedule.ChildNodes[6].InnerText.IndexOf("minute") == -1) ? 1 : 0;

                    }

                    // Matched exactly against the radio captions. Any other text, including empty,
                    // selects 其他, which is also what the save sends back for that button.
                    switch (aSchedule.ChildNodes[4].InnerText)
                    {

                        case "备忘":
                            radio_typeMemo.Checked = true;
                            break;
                        case "会议":
                            radio_typeMeeting.Checked = true;
                            break;
                        case "待办事宜":
                            radio_typeTodo.Checked = true;
                            break;
                        default:
                            radio_typeElse.Checked = true;
                            break;
                    }
                }
            }
            catch (System.Exception e1)
            {
                // Every failure above ends here, including an item with fewer children than the
                // positions read. Controls filled before the failure keep their new values.
                CommonTools.msgbox(e1.Message, "", "");
            }


        }

        /// <summary>
        /// Returns false only when the post answers "FAIL"; that is also the only path that
        /// re-enables the buttons. Any other answer counts as saved and closes the dialog.
        /// </summary>
        private bool UpdateScheduleToServer()
        {
            label_status.Text = "正在连接服务器更新您的修改......";
            // Both buttons are disabled so neither a second save nor a cancel can start while the
            // post is running.
            button_ok.Enabled = false;
            button_cancel.Enabled = false;
            // Lets the status text and disabled buttons repaint before the blocking post.
            Application.DoEvents();

            // For example, server "S" and sID "abc" give
            // "S/weboa/common/schedule.nsf/0/abc?SaveDocument".
            string sURL = Form1.g_serverName + @"/weboa/common/schedule.nsf/0/" + this.sID + @"?SaveDocument";

            string sType = "";
            string sInformType = "";
            // The server expects the date as yyyy-MM-dd.
            string datestring = string.Format("{0:yyyy-MM-dd}", this.dateTimePicker1.Value);

            // The radios share one group and the designer checks the memo radio, so exactly one
            // branch matches; 其他 covers the last radio.
            if (radio_typeMemo.Checked)
                sType = "备忘";
            else if (radio_typeTodo.Checked)
                sType = "待办事宜";
            else if (radio_typeMeeting.Checked)
                sType = "会议";
            else
                sType = "其他";


            // InformType is "popup", "sms" or "popup,sms". It is empty when alerts are on but
            // neither box is ticked.
            if (checkBox_alertPopup.Checked) sInformType = "popup";
            if (checkBox_alertSMS.Checked)
            {
                if (sInformType == "") sInformType = "sms";
                else sInformType += ",sms";
            }

            // CurDate is not encoded because the yyyy-MM-dd text has only digits and hyphens.
            // Planner comes from g_userName2, while the post authenticates with g_userName.
            string datas = "Title=" + HttpUtility.UrlEncode(textBox_appointmentTitle.Text) + "&Planner=" + HttpUtility.UrlEncode(Form1.g_userName2) +
                "&AppointmentKey=" + HttpUtility.UrlEncode(sType) + "&CurDate=" + datestring;

            // Both times are always sent as the pickers' HH:mm text, even when no time was
            // specified.
            datas = datas + "&StartTime=" + HttpUtility.UrlEncode(StartTime.Text) + "&EndTime=" + HttpUtility.UrlEncode(EndTime.Text);

            // The unit is sent as "minute" or "day", the same words Load looks for.
            if (checkBox_needAlert.Checked)
                datas = datas + "&IsAlert=Y&pre=" + this.numericUpDown_preAlertTime.Value.ToString() +
                    "&pre_type=" + ((this.comboBox_preAlertType.SelectedItem.ToString() == "分钟") ? "minute" : "day") + "&InformType=" + sInformType;
            else
                datas = datas + "&IsAlert=N";

            // RelatedPerson is left out entirely when the field is blank.
            if (textBox_relatePerson.Text.Trim() != "")
                datas = datas + "&RelatedPerson="+HttpUtility.UrlEncode(this.textBox_relatePerson.Text);


            // The returned string alone decides the outcome below.
            string retString = this.xHttp.HTTPPost(sURL, datas,
                Form1.g_userName, Form1.getUserPassword());

            if (retString == "FAIL")
            {
                // Restores the buttons and clears the status so the user can correct the fields
                // and retry in the same dialog.
                this.button_ok.Enabled = true;
                this.button_cancel.Enabled = true;
                this.label_status.Text = "";
                return false;
            }
            else
            {

                // A reply without the success text is shown verbatim, but still returns true.
                if(retString.IndexOf("保存成功")!=-1)
                    CommonTools.msgbox("更新成功！", "", "info");
                else
                    CommonTools.msgbox(retString, "", "");
                // The buttons stay disabled here because the caller sets DialogResult and the
                // modal dialog closes.
                return true;
            }
        }


        #endregion

        private void button_cancel_Click(object sender, EventArgs e)
        {
            // Setting DialogResult on a modal form closes it; nothing is posted.
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// An alert needs a start time, so OK is refused until one is specified.
        /// </summary>
        private void button_ok_Click(object sender, EventArgs e)
        {

            if (checkBox_needAlert.Checked)
            {
                if (!this.checkBox_needStartTime.Checked)
                {
                    CommonTools.msgbox("要实现提醒功能，请首先指定开始时间", "", "info");
                    // Moves focus to the missing setting so the user can tick it straight away.
                    this.checkBox_needStartTime.Select();
                    return;
                }
            }


            // On false the dialog stays open with all edits intact.
            if (UpdateScheduleToServer())
                this.DialogResult = DialogResult.OK;
        }

        private void checkBox_needStartTime_CheckedChanged(object sender, EventArgs e)
        {
            // Both pickers follow this one box, so an end time can't be edited without a start
            // time.
            if (((CheckBox)sender).Checked)
            {
                StartTime.Enabled = true;
                EndTime.Enabled = true;
            }
            else
            {
                StartTime.Enabled = false;
                EndTime.Enabled = false;
            }
        }

        private void checkBox_needAlert_CheckedChanged(object sender, EventArgs e)
        {
            // Mirrors the box in both directions, unlike Load, which sets the panel directly when
            // it unchecks.
            panel_moreOption.Enabled = checkBox_needAlert.Checked;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets the defaults the rest of the form relies on: memo checked, popup and SMS checked,
        /// pickers disabled, spinner from 0 to 1000 starting at 5, units 分钟 then 天, and the period
        /// label hidden.
        /// </summary>
        private void InitializeComponent()
        {
            this.button_selectPerson = new System.Windows.Forms.Button();
            this.radio_typeElse = new System.Windows.Forms.RadioButton();
            this.textBox_relatePerson = new System.Windows.Forms.TextBox();
            this.radio_typeTodo = new System.Windows.Forms.RadioButton();
            this.button_ok = new System.Windows.Forms.Button();
            this.radio_typeMemo = new System.Windows.Forms.RadioButton();
            this.radio_typeMeeting = new System.Windows.Forms.RadioButton();
            this.checkBox_needAlert = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.checkBox_alertPopup = new System.Windows.Forms.CheckBox();
            this.label6 = new System.Windows.Forms.Label();
            this.button_cancel = new System.Windows.Forms.Button();
            this.checkBox_alertSMS = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.comboBox_preAlertType = new System.Windows.Forms.ComboBox();
            this.numericUpDown_preAlertTime = new System.Windows.Forms.NumericUpDown();
            this.label8 = new System.Windows.Forms.Label();
            this.checkBox_needStartTime = new System.Windows.Forms.CheckBox();
            this.EndTime = new System.Windows.Forms.DateTimePicker();
            this.StartTime = new System.Windows.Forms.DateTimePicker();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label_status = new System.Windows.Forms.Label();
            this.label_periodic = new System.Windows.Forms.Label();
            this.dateTimePicker1 = new System.Windows.Forms.DateTimePicker();
            this.textBox_appointmentTitle = new System.Windows.Forms.TextBox();
            this.panel_moreOption = new System.Windows.Forms.Panel();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_preAlertTime)).BeginInit();
            this.panel_moreOption.SuspendLayout();
            this.SuspendLayout();
            // 
            // button_selectPerson
            // 
            this.button_selectPerson.Location = new System.Drawing.Point(414, 44);
            this.button_selectPerson.Name = "button_selectPerson";
            this.button_selectPerson.Size = new System.Drawing.Size(61, 23);
            this.button_selectPerson.TabIndex = 8;
            this.button_selectPerson.Text = "选择(&S)";
            this.button_selectPerson.UseVisualStyleBackColor = true;
            this.button_selectPerson.Click += new System.EventHandler(this.button_selectPerson_Click);
            // 
            // radio_typeElse
            // 
            this.radio_typeElse.AutoSize = true;
            this.radio_typeElse.Location = new System.Drawing.Point(239, 20);
            this.radio_typeElse.Name = "radio_typeElse";
            this.radio_typeElse.Size = new System.Drawing.Size(47, 16);
            this.radio_typeElse.TabIndex = 6;
            this.radio_typeElse.Text = "其他";
            this.radio_typeElse.UseVisualStyleBackColor = true;
            // 
            // textBox_relatePerson
            // 
            this.textBox_relatePerson.Location = new System.Drawing.Point(78, 46);
            this.textBox_relatePerson.Name = "textBox_relatePerson";
            this.textBox_relatePerson.Size = new System.Drawing.Size(330, 21);
            this.textBox_relatePerson.TabIndex = 7;
            // 
            // radio_typeTodo
            // 
            this.radio_typeTodo.AutoSize = true;
            this.radio_typeTodo.Location = new System.Drawing.Point(161, 20);
            this.radio_typeTodo.Name = "radio_typeTodo";
            this.radio_typeTodo.Size = new System.Drawing.Size(71, 16);
            this.radio_typeTodo.TabIndex = 5;
            this.radio_typeTodo.Text = "待办事宜";
            this.radio_typeTodo.UseVisualStyleBackColor = true;
            // 
            // button_ok
            // 
            this.button_ok.ForeColor = System.Drawing.Color.Red;
            this.button_ok.Location = new System.Drawing.Point(12, 247);
            this.button_ok.Name = "button_ok";
            this.button_ok.Size = new System.Drawing.Size(75, 23);
            this.button_ok.TabIndex = 17;
            this.button_ok.Text = "确认(&A)";
            this.button_ok.UseVisualStyleBackColor = true;
            this.button_ok.Click += new System.EventHandler(this.button_ok_Click);
            // 
            // radio_typeMemo
            // 
            this.radio_typeMemo.AutoSize = true;
            this.radio_typeMemo.Checked = true;
            this.radio_typeMemo.Location = new System.Drawing.Point(107, 20);
            this.radio_typeMemo.Name = "radio_typeMemo";
            this.radio_typeMemo.Size = new System.Drawing.Size(47, 16);
            this.radio_typeMemo.TabIndex = 4;
            this.radio_typeMemo.TabStop = true;
            this.radio_typeMemo.Text = "备忘";
            this.radio_typeMemo.UseVisualStyleBackColor = true;
            // 
            // radio_typeMeeting
            // 
            this.radio_typeMeeting.AutoSize = true;
            this.radio_typeMeeting.Location = new System.Drawing.Point(53, 20);
            this.radio_typeMeeting.Name = "radio_typeMeeting";
            this.radio_typeMeeting.Size = new System.Drawing.Size(47, 16);
            this.radio_typeMeeting.TabIndex = 3;
            this.radio_typeMeeting.Text = "会议";
            this.radio_typeMeeting.UseVisualStyleBackColor = true;
            // 
            // checkBox_needAlert
            // 
            this.checkBox_needAlert.AutoSize = true;
            this.checkBox_needAlert.Location = new System.Drawing.Point(9, 118);
            this.checkBox_needAlert.Name = "checkBox_needAlert";
            this.checkBox_needAlert.Size = new System.Drawing.Size(120, 16);
            this.checkBox_needAlert.TabIndex = 12;
            this.checkBox_needAlert.Text = "需要提醒，提前：";
            this.checkBox_needAlert.UseVisualStyleBackColor = true;
            this.checkBox_needAlert.CheckedChanged += new System.EventHandler(this.checkBox_needAlert_CheckedChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(238, 17);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(65, 12);
            this.label1.TabIndex = 24;
            this.label1.Text = "所属日期：";
            // 
            // checkBox_alertPopup
            // 
            this.checkBox_alertPopup.AutoSize = true;
            this.checkBox_alertPopup.Checked = true;
            this.checkBox_alertPopup.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox_alertPopup.Location = new System.Drawing.Point(162, 7);
            this.checkBox_alertPopup.Name = "checkBox_alertPopup";
            this.checkBox_alertPopup.Size = new System.Drawing.Size(114, 16);
            this.checkBox_alertPopup.TabIndex = 15;
            this.checkBox_alertPopup.Text = "弹出窗口提醒(&P)";
            this.checkBox_alertPopup.UseVisualStyleBackColor = true;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(9, 50);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(65, 12);
            this.label6.TabIndex = 9;
            this.label6.Text = "相关人员：";
            // 
            // button_cancel
            // 
            this.button_cancel.Location = new System.Drawing.Point(119, 247);
            this.button_cancel.Name = "button_cancel";
            this.button_cancel.Size = new System.Drawing.Size(75, 23);
            this.button_cancel.TabIndex = 18;
            this.button_cancel.Text = "取消(&C)";
            this.button_cancel.UseVisualStyleBackColor = true;
            this.button_cancel.Click += new System.EventHandler(this.button_cancel_Click);
            // 
            // checkBox_alertSMS
            // 
            this.checkBox_alertSMS.AutoSize = true;
            this.checkBox_alertSMS.Checked = true;
            this.checkBox_alertSMS.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox_alertSMS.Location = new System.Drawing.Point(162, 27);
            this.checkBox_alertSMS.Name = "checkBox_alertSMS";
            this.checkBox_alertSMS.Size = new System.Drawing.Size(90, 16);
            this.checkBox_alertSMS.TabIndex = 16;
            this.checkBox_alertSMS.Text = "短信提醒(&M)";
            this.checkBox_alertSMS.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.SystemColors.Control;
            this.groupBox1.Controls.Add(this.panel_moreOption);
            this.groupBox1.Controls.Add(this.button_selectPerson);
            this.groupBox1.Controls.Add(this.radio_typeElse);
            this.groupBox1.Controls.Add(this.textBox_relatePerson);
            this.groupBox1.Controls.Add(this.radio_typeTodo);
            this.groupBox1.Controls.Add(this.radio_typeMemo);
            this.groupBox1.Controls.Add(this.radio_typeMeeting);
            this.groupBox1.Controls.Add(this.checkBox_needAlert);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.checkBox_needStartTime);
            this.groupBox1.Controls.Add(this.EndTime);
            this.groupBox1.Controls.Add(this.StartTime);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Location = new System.Drawing.Point(14, 79);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(493, 162);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "高级选项";
            // 
            // comboBox_preAlertType
            // 
            this.comboBox_preAlertType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_preAlertType.FormattingEnabled = true;
            this.comboBox_preAlertType.Items.AddRange(new object[] {
            "分钟",
            "天"});
            this.comboBox_preAlertType.Location = new System.Drawing.Point(51, 3);
            this.comboBox_preAlertType.Name = "comboBox_preAlertType";
            this.comboBox_preAlertType.Size = new System.Drawing.Size(48, 20);
            this.comboBox_preAlertType.TabIndex = 14;
            // 
            // numericUpDown_preAlertTime
            // 
            this.numericUpDown_preAlertTime.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.numericUpDown_preAlertTime.Location = new System.Drawing.Point(3, 3);
            this.numericUpDown_preAlertTime.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numericUpDown_preAlertTime.Name = "numericUpDown_preAlertTime";
            this.numericUpDown_preAlertTime.Size = new System.Drawing.Size(42, 21);
            this.numericUpDown_preAlertTime.TabIndex = 13;
            this.numericUpDown_preAlertTime.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(102, 7);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(53, 12);
            this.label8.TabIndex = 32;
            this.label8.Text = "进行提醒";
            // 
            // checkBox_needStartTime
            // 
            this.checkBox_needStartTime.AutoSize = true;
            this.checkBox_needStartTime.Location = new System.Drawing.Point(9, 84);
            this.checkBox_needStartTime.Name = "checkBox_needStartTime";
            this.checkBox_needStartTime.Size = new System.Drawing.Size(72, 16);
            this.checkBox_needStartTime.TabIndex = 9;
            this.checkBox_needStartTime.Text = "指定时间";
            this.checkBox_needStartTime.UseVisualStyleBackColor = true;
            this.checkBox_needStartTime.CheckedChanged += new System.EventHandler(this.checkBox_needStartTime_CheckedChanged);
            // 
            // EndTime
            // 
            this.EndTime.CustomFormat = "HH:mm";
            this.EndTime.Enabled = false;
            this.EndTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.EndTime.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.EndTime.Location = new System.Drawing.Point(192, 80);
            this.EndTime.Name = "EndTime";
            this.EndTime.ShowUpDown = true;
            this.EndTime.Size = new System.Drawing.Size(65, 21);
            this.EndTime.TabIndex = 11;
            // 
            // StartTime
            // 
            this.StartTime.CustomFormat = "HH:mm";
            this.StartTime.Enabled = false;
            this.StartTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.StartTime.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.StartTime.Location = new System.Drawing.Point(102, 80);
            this.StartTime.Name = "StartTime";
            this.StartTime.ShowUpDown = true;
            this.StartTime.Size = new System.Drawing.Size(65, 21);
            this.StartTime.TabIndex = 10;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(170, 85);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(17, 12);
            this.label5.TabIndex = 27;
            this.label5.Text = "到";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(81, 85);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(17, 12);
            this.label4.TabIndex = 28;
            this.label4.Text = "从";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(9, 22);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(41, 12);
            this.label3.TabIndex = 25;
            this.label3.Text = "类型：";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 17);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(41, 12);
            this.label2.TabIndex = 21;
            this.label2.Text = "内容：";
            // 
            // label_status
            // 
            this.label_status.AutoSize = true;
            this.label_status.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.label_status.Location = new System.Drawing.Point(230, 252);
            this.label_status.Name = "label_status";
            this.label_status.Size = new System.Drawing.Size(41, 12);
            this.label_status.TabIndex = 26;
            this.label_status.Text = "label7";
            // 
            // label_periodic
            // 
            this.label_periodic.AutoSize = true;
            this.label_periodic.ForeColor = System.Drawing.Color.Red;
            this.label_periodic.Location = new System.Drawing.Point(12, 60);
            this.label_periodic.Name = "label_periodic";
            this.label_periodic.Size = new System.Drawing.Size(41, 12);
            this.label_periodic.TabIndex = 28;
            this.label_periodic.Text = "label7";
            this.label_periodic.Visible = false;
            // 
            // dateTimePicker1
            // 
            this.dateTimePicker1.Location = new System.Drawing.Point(307, 12);
            this.dateTimePicker1.Name = "dateTimePicker1";
            this.dateTimePicker1.Size = new System.Drawing.Size(200, 21);
            this.dateTimePicker1.TabIndex = 1;
            // 
            // textBox_appointmentTitle
            // 
            this.textBox_appointmentTitle.Location = new System.Drawing.Point(14, 36);
            this.textBox_appointmentTitle.Name = "textBox_appointmentTitle";
            this.textBox_appointmentTitle.Size = new System.Drawing.Size(493, 21);
            this.textBox_appointmentTitle.TabIndex = 2;
            // 
            // panel_moreOption
            // 
            this.panel_moreOption.Controls.Add(this.numericUpDown_preAlertTime);
            this.panel_moreOption.Controls.Add(this.label8);
            this.panel_moreOption.Controls.Add(this.comboBox_preAlertType);
            this.panel_moreOption.Controls.Add(this.checkBox_alertSMS);
            this.panel_moreOption.Controls.Add(this.checkBox_alertPopup);
            this.panel_moreOption.Location = new System.Drawing.Point(131, 112);
            this.panel_moreOption.Name = "panel_moreOption";
            this.panel_moreOption.Size = new System.Drawing.Size(277, 47);
            this.panel_moreOption.TabIndex = 33;
            // 
            // ScheduleForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(521, 283);
            this.Controls.Add(this.textBox_appointmentTitle);
            this.Controls.Add(this.dateTimePicker1);
            this.Controls.Add(this.label_periodic);
            this.Controls.Add(this.label_status);
            this.Controls.Add(this.button_ok);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.button_cancel);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.label2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ScheduleForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "日程/备忘";
            this.Load += new System.EventHandler(this.ScheduleForm_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_preAlertTime)).EndInit();
            this.panel_moreOption.ResumeLayout(false);
            this.panel_moreOption.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
