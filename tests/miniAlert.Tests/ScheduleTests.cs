/*
 * Tests the schedule tab of Form1. Appointments are entered through the tab's own fields, and its
 * handlers are invoked directly with Ui.Call. Results are checked in env.Server.Appointments, in
 * the day list listView_richeng, in the xmlSchedule document and in the calendar's bolded dates.
 * Dialogs such as the person picker, the repeat settings and the edit form are answered by
 * Ui.OnForm handlers registered before the action that opens them, and message-box choices are
 * queued with Ui.Answer. The seeded data holds a 部门例会 appointment for today, which several tests
 * edit, mark done or delete.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using miniAlert;
using OAServer;
using Xunit;

namespace miniAlert.Tests
{
    public class ScheduleTests
    {
        /// <summary>
        /// Dates are compared as yyyy-MM-dd strings, the form in which the server stores
        /// Appointment.Date.
        /// </summary>
        static readonly string Today = DateTime.Today.ToString("yyyy-MM-dd");

        /// <summary>Opens the main window, waits for Shown's first refresh, and shows the tab used.</summary>
        internal static Form1 Open(Env env, string tab, string user = "zhangsan", string password = "zs123")
        {
            Form1 frm = env.OpenMainWindow(user, password);
            // timer_autoUpdate being enabled is the sign that the first load is done, so switching
            // the tab afterwards sees loaded data.
            Assert.True(Ui.WaitFor(() => F<Timer>(frm, "timer_autoUpdate").Enabled));
            Ui.Run(() => F<TabControl>(frm, "tabControl1").SelectedTab = F<TabPage>(frm, tab));
            return frm;
        }

        /// <summary>
        /// A short alias for Ui.Get, which fetches a named field from an object.
        /// </summary>
        internal static T F<T>(object o, string name) { return Ui.Get<T>(o, name); }

        static void Click(Form1 frm, string handler) { Ui.Run(() => Ui.Call(frm, handler, null, EventArgs.Empty)); }

        static ListViewItem[] DayList(Form1 frm)
        {
            return Ui.Run(() => F<ListView>(frm, "listView_richeng").Items.Cast<ListViewItem>().ToArray());
        }

        /// <summary>
        /// Selects the first day-list item with that title; First throws if no such item exists.
        /// </summary>
        static void Select(Form1 frm, string title) { Ui.Run(() => DayList(frm).First(i => i.Text == title).Selected = true); }

        static Appointment Find(Env env, string title)
        {
            // Returns null once no appointment has the title, which the delete tests rely on.
            lock (env.Server.Sync) return env.Server.Appointments.FirstOrDefault(a => a.Title == title);
        }

        static void Add(Form1 frm, string title)
        {
            Ui.Run(() => F<TextBox>(frm, "textBox_appointmentTitle").Text = title);
            // button_ok_Click adds an appointment from the tab's current field values for the date
            // chosen in the calendar.
            Click(frm, "button_ok_Click");
        }

        [Fact]
        public void NewAppointmentIsStoredAndListedForTheDay()
        {
            using (Env env = new Env())
            {
                Form1 frm = Open(env, "tabPage_schedule");
                Add(frm, "写 周报");
                // With no other date picked, the appointment is stored for today.
                Assert.Equal(Today, Find(env, "写 周报").Date);
                Assert.Contains(DayList(frm), i => i.Text == "写 周报");
            }
        }

        [Fact]
        public void EmptyTitleIsRefused()
        {
            using (Env env = new Env())
            {
                Form1 frm = Open(env, "tabPage_schedule");
                Func<int> count = () => { lock (env.Server.Sync) return env.Server.Appointments.Count; };
                int before = count();
                Add(frm, "");
                // An empty title only shows 请输入内容, and the server's appointment count stays the
                // same.
                Assert.Equal(new[] { "请输入内容" }, Ui.TakeMessages());
                Assert.Equal(before, count());
            }
        }

        [Fact]
        public void WeeklyRepeatWithMoreOptionsShowsOnEachOfItsDays()
        {
            using (Env env = new Env())
            {
                Form1 frm = Open(env, "tabPage_schedule");
                // AddDays(1 - Day + i) gives the 1st of this month plus i for i = 0..6, and First
                // picks the Monday. For example, if the month starts on a Thursday, i = 4 gives
                // the 5th.
                DateTime monday = Enumerable.Range(0, 7).Select(i => DateTime.Today.AddDays(1 - DateTime.Today.Day + i)).First(d => d.DayOfWeek == DayOfWeek.Monday);
                // The person picker moves one person from listBox2 to the chosen side and
                // confirms.
                Ui.OnForm<SelectPersonForm2>(f =>
                {
                    F<ListBox>(f, "listBox2").SelectedItem = "李四";
                    F<Button>(f, "button_add").PerformClick();
                    F<Button>(f, "button_ok").PerformClick();
                });
                // The repeat form is set to weekly with week items 0 and 2 ticked, which the link
                // then shows as 每周一,三.
                Ui.OnForm<RepeatSettingForm>(f =>
                {
                    f.radio_RepeatWeek.Checked = true;
                    F<CheckedListBox>(f, "checkedListBox_week").SetItemChecked(0, true);
                    F<CheckedListBox>(f, "checkedListBox_week").SetItemChecked(2, true);
                    F<Button>(f, "button_ok").PerformClick();
                });
                Ui.Run(() =>
                {
                    // With the calendar on that Monday and more options shown, button1_Click and
                    // the repeat link each open a dialog, answered by the handlers above. The
                    // remaining fields then set a meeting type and a 15-minute alert by both SMS
                    // and popup.
                    F<MonthCalendar>(frm, "monthCalendar1").SetDate(monday);
                    F<CheckBox>(frm, "checkBox_moreOption").Checked = true;
                    Ui.Call(frm, "button1_Click", null, EventArgs.Empty);
                    Ui.Call(frm, "linkLabel_repeatSetting_LinkClicked", null, new LinkLabelLinkClickedEventArgs(null));
                    F<RadioButton>(frm, "radio_typeMeeting").Checked = true;
                    F<CheckBox>(frm, "checkBox_needAlert").Checked = true;
                    F<NumericUpDown>(frm, "numericUpDown_preAlertTime").Value = 15;
                    F<CheckBox>(frm, "checkBox_alertSMS").Checked = true;
                });
                Assert.Equal("每周一,三", Ui.Run(() => F<LinkLabel>(frm, "linkLabel_repeatSetting").Text));
                // Queues OK for the message box shown while the repeating appointment is added.
                Ui.Answer(DialogResult.OK);
                Add(frm, "晨会");

                Appointment a = Find(env, "晨会");
                // The default times 08:00–18:00 are stored alongside the chosen options, with the
                // alert unit stored as minute.
                Assert.Equal(new object[] { "会议", "08:00", "18:00", "李四", true, 15, "minute", "sms,popup", "每周" },
                    new object[] { a.Type, a.Start, a.End, a.Related, a.IsAlert, a.Pre, a.PreType, a.InformType, a.PeriodicType });
                // Expected dates are every Monday and Wednesday from that Monday to the end of the
                // month; a month whose first Monday is the 5th gives the 5th, 7th, 12th, 14th and
                // so on.
                string[] expected = Enumerable.Range(0, 31).Select(i => monday.AddDays(i))
                    .Where(d => d.Month == monday.Month && (d.DayOfWeek == DayOfWeek.Monday || d.DayOfWeek == DayOfWeek.Wednesday)).Select(d => d.ToString("yyyy-MM-dd")).ToArray();
                string[] listed = Ui.Run(() => F<XmlDocument>(frm, "xmlSchedule").SelectNodes("/SCHEDULE/ITEM[T='晨会']/DATE").Cast<XmlNode>().Select(n => n.InnerText).ToArray());
                Assert.Equal(expected, listed);
                // Except leaves nothing only if every expected date is in BoldedDates.
                Assert.Empty(expected.Select(DateTime.Parse).Except(Ui.Run(() => F<MonthCalendar>(frm, "monthCalendar1").BoldedDates)));
                Assert.Equal(4, DayList(frm).First(i => i.Text == "晨会").ImageIndex);
            }
        }

        [Fact]
        public void CustomTypeWithAmpersandIsStoredWhole()
        {
            using (Env env = new Env())
            {
                Form1 frm = Open(env, "tabPage_schedule");
                Ui.Run(() =>
                {
                    F<CheckBox>(frm, "checkBox_moreOption").Checked = true;
                    F<RadioButton>(frm, "radio_typeElse").Checked = true;
                    F<TextBox>(frm, "textBox_calendarType2").Text = "R&D";
                    F<CheckBox>(frm, "checkBox_alertPopup").Checked = true;
                });
                Add(frm, "评审");
                // The stored Type must equal R&D whole, so the & must not split the value on its
                // way to the server.
                Assert.Equal("R&D", Find(env, "评审").Type);
            }
        }

        [Fact]
        public void ScheduleFormSavesTheEdit()
        {
            using (Env env = new Env())
            {
                Form1 frm = Open(env, "tabPage_schedule");
                Select(frm, "部门例会");
                Ui.OnForm<ScheduleForm>(f =>
                {
                    // The new title mixes &, =, + and %, each of which has a meaning inside a
                    // query string.
                    F<TextBox>(f, "textBox_appointmentTitle").Text = "部门例会 & 改期=周三+1%";
                    F<RadioButton>(f, "radio_typeMemo").Checked = true;
                    // OK shows a message box: click later, so that Ui's watcher is free to close it
                    f.BeginInvoke(new MethodInvoker(F<Button>(f, "button_ok").PerformClick));
                });
                // Activating the selected item opens ScheduleForm, which the handler above edits
                // and confirms.
                Click(frm, "listView_richeng_ItemActivate");
                Assert.Equal(new[] { "更新成功！" }, Ui.TakeMessages());
                Appointment a = Find(env, "部门例会 & 改期=周三+1%");
                // The type changes to 备忘, while the date, start time and related people keep their
                // earlier values.
                Assert.Equal(new[] { "备忘", Today, "09:00", "张三,李四" }, new[] { a.Type, a.Date, a.Start, a.Related });
                Assert.Equal("部门例会 & 改期=周三+1%", DayList(frm).Single().Text);
            }
        }

        [Fact]
        public void MarkedDoneLeavesTheListAndTheBoldDates()
        {
            using (Env env = new Env())
            {
                Form1 frm = Open(env, "tabPage_schedule");
                Select(frm, "部门例会");
                // Marking the item done sets Done on the server and removes the item from today's
                // list and today's bolded date.
                Click(frm, "menu_setAppointmentDone_Click");
                Assert.True(Find(env, "部门例会").Done);
                Assert.Empty(DayList(frm));
                Assert.DoesNotContain(DateTime.Today, Ui.Run(() => F<MonthCalendar>(frm, "monthCalendar1").BoldedDates));
            }
        }

        [Fact]
        public void DeleteRemovesTheAppointment()
        {
            using (Env env = new Env())
            {
                Form1 frm = Open(env, "tabPage_schedule");
                Select(frm, "部门例会");
                // Deleting a non-repeating item asks nothing and shows no message.
                Click(frm, "menu_deleteAppointment_Click");
                Assert.Null(Find(env, "部门例会"));
                Assert.Empty(DayList(frm));
                Assert.Empty(Ui.TakeMessages());
            }
        }

        [Fact]
        public void PeriodicItemDeletesOnlyThatDayOnNoAndTheSeriesOnYes()
        {
            using (Env env = new Env())
            {
                // other is a different day in the same month: the 2nd when today is the 1st,
                // otherwise yesterday.
                DateTime other = DateTime.Today.Day == 1 ? DateTime.Today.AddDays(1) : DateTime.Today.AddDays(-1);
                // Both appointments share one PeriodicUnid, so they form a single series.
                lock (env.Server.Sync)
                    foreach (DateTime d in new[] { DateTime.Today, other })
                        env.Server.Appointments.Add(new Appointment { Owner = "zhangsan", Title = "周报", Date = d.ToString("yyyy-MM-dd"),
                            PeriodicUnid = "0123456789ABCDEF0123456789ABCDEF", PeriodicType = "每周", PeriodicDays = "2" });
                Form1 frm = Open(env, "tabPage_schedule");
                Select(frm, "周报");
                // No answer is queued here, so the question names the item a 周期性任务 and only
                // today's occurrence is removed.
                Click(frm, "menu_deleteAppointment_Click");
                Assert.Contains("周期性任务", Ui.TakeMessages()[0]);
                lock (env.Server.Sync) Assert.Equal(new[] { other.ToString("yyyy-MM-dd") }, env.Server.Appointments.Where(a => a.Title == "周报").Select(a => a.Date));

                Ui.Run(() =>
                {
                    F<MonthCalendar>(frm, "monthCalendar1").SetDate(other);
                    // GetAppointmentByDate reloads the day list for the other date before the item
                    // there is selected.
                    Ui.Call(frm, "GetAppointmentByDate", other.ToString("yyyy-MM-dd"));
                });
                Select(frm, "周报");
                // OK now confirms the whole series; the delete ends with 成功取消 and the remaining
                // occurrence is gone.
                Ui.Answer(DialogResult.OK);
                Click(frm, "menu_deleteAppointment_Click");
                Assert.Equal("成功取消", Ui.TakeMessages().Last());
                Assert.Null(Find(env, "周报"));
                Assert.Empty(DayList(frm));
            }
        }

        [Fact]
        public void PassedAlertShowsOneReminder()
        {
            using (Env env = new Env())
            {
                // The appointment is dated yesterday with IsAlert set, so its alert time has
                // already passed when the timer runs.
                Appointment due = new Appointment { Owner = "zhangsan", Title = "给客户回电话", Date = DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd"), Start = "09:00", IsAlert = true };
                lock (env.Server.Sync) env.Server.Appointments.Add(due);
                Form1 frm = Open(env, "tabPage_schedule");
                // The timer ticks twice, but exactly one reminder may be open, matched by sID
                // equal to the appointment's Unid.
                Click(frm, "timer_alert_Tick");
                Click(frm, "timer_alert_Tick");
                AlertFormTodoCount[] shown = Ui.Run(() => Application.OpenForms.OfType<AlertFormTodoCount>().Where(f => f.sID == due.Unid).ToArray());
                Assert.Single(shown);
                Assert.Equal(new[] { "小秘书 - 日程提醒", "给客户回电话", "开始时间：09:00" },
                    Ui.Run(() => new[] { shown[0].Text, shown[0].textBox1.Text, shown[0].label1.Text }));
            }
        }
    }
}
