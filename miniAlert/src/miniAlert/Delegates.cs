/*
 * Declares callback signatures taking a progress value, a state text, a list view or file paths,
 * plus the AlertData record for one schedule reminder.
 */
using System.Windows.Forms;

namespace miniAlert
{
    public delegate void UpdateProgressBarDelegate(int p);
    public delegate void MyWinQStateChangeDelegate(string sStateText);
    public delegate void UpdateOnlineUserDisplayDelegate(ListView lv);
    public delegate void ProcessUploadFileDelegate(string[] aFiles);

    // 一条日程提醒：提醒时间（yyyy-MM-dd HH:mm）和日程的 UNID
    public class AlertData
    {
        public string sDateTime = "";
        public string sID = "";
    }
}
