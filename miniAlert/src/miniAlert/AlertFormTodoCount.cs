using System;
using System.IO;
using System.Windows.Forms;

namespace miniAlert
{
    /// <summary>
    /// 日程提醒。标题固定为“小秘书 - 日程提醒”，timer_alert 按这个标题找回已经打开的提醒。
    /// </summary>
    public class AlertFormTodoCount : AlertFormTodo
    {
        public string sID = "";

        public AlertFormTodoCount()
        {
            this.Name = "AlertFormTodoCount";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "小秘书 - 日程提醒";
            this.Shown += new System.EventHandler(this.AlertFormTodoCount_Shown);
        }

        private void AlertFormTodoCount_Shown(object sender, EventArgs e)
        {
            PlaySoundAndWarning();
        }

        // 播放提醒声音，并把窗口放到最前面
        public void PlaySoundAndWarning()
        {
            // A missing sound file just skips playback. Any load or play error is swallowed, so
            // the window still comes forward.
            if (File.Exists(Form1.g_sound2))
            {
                try
                {
                    System.Media.SoundPlayer player = new System.Media.SoundPlayer(Form1.g_sound2);
                    // SoundPlayer.Play returns at once and plays in the background, so showing the
                    // window is not delayed.
                    player.Play();
                }
                catch
                {
                }
            }
            // TopMost keeps the window above other windows, and Activate gives it focus.
            this.TopMost = true;
            this.Activate();
        }
    }
}
