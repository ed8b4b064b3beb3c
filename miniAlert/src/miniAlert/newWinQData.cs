/*
 * Plain data holders for chat messages, file transfers, personalization and portrait downloads,
 * plus a small WinForms tab showing a user's portrait and name. Most message fields default to
 * empty strings, while FileToUpload and DownloadPortraitState fields start null. WinQUserTab keeps
 * a selected flag whose setter repaints the background. Its hover handlers, wired in
 * InitializeComponent, only recolor an unselected tab, so hovering never hides the selection
 * shade.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace miniAlert
{
    public class DownloadFileInfo
    {
        public String MessageId = "";
        public String LocalFilePath = ""; 
    }
    public class FileToUpload
    {
        public String FileName;
        public String SendTo;
    }
    public class NewWinQMessage
    {
        public String SessionId = "";
        public String GroupId = "";
        public String GroupName = "";
        public String From = "";
        public String SendTo = "";
        public String Message = "";
        public String Id = "";
        public String DateTime = "";
        public String Portrait = "";

        public String FontStyle = "";
        public String Bubble = "";
        public String Color = "";
    }

    public class PersonalizeInfo
    {
        /// <summary>
        /// Non-empty defaults, unlike the empty style fields of NewWinQMessage.
        /// </summary>
        public String Bubble = "default";
        public String FontStyle = "normal normal 14px Arial,微软雅黑";
        public String Color = "#333";
    }

    public class DownloadPortraitState
    {
        public String GroupId;
        public String UserName;
    }

    public class WinQUserTab : System.Windows.Forms.UserControl
    {
        public String GroupId = "";
        public String MessageDivId = "";
        public String SessionId;
        private System.Windows.Forms.PictureBox PortraitBox;
        private System.Windows.Forms.Label UserNameLabel;

        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public WinQUserTab()
        {
            InitializeComponent();
        }

        bool m_selected;
        /// <summary>
        /// Setting this repaints at once: light gray (225,225,225) when true, transparent when
        /// false; the hover handlers read it to decide whether to recolor.
        /// </summary>
        public bool Selected 
        { 
            get
            {
                return m_selected;
            }
            set
            {
                m_selected = value;
                if (m_selected)
                    this.BackColor = System.Drawing.Color.FromArgb(225, 225, 225);
                else
                    this.BackColor = System.Drawing.Color.Transparent;
            }
        }

        /// <summary>
        /// Passes straight through to the 48x48 picture box.
        /// </summary>
        public Image Portrait
        {
            get
            {
                return PortraitBox.Image;
            }
            set
            {
                PortraitBox.Image = value;
            }
        }

        /// <summary>
        /// Passes straight through to the auto-sized label, which shows "label1" until set.
        /// </summary>
        public String UserName
        {
            get
            {
                return UserNameLabel.Text;
            }
            set
            {
                UserNameLabel.Text = value;
            }
        }

        /// <summary>
        /// White marks hover only on unselected tabs.
        /// </summary>
        private void WinQUserTab_MouseEnter(object sender, EventArgs e)
        {
            if (!Selected)
                this.BackColor = System.Drawing.Color.White;
        }

        /// <summary>
        /// Restores transparent, matching the unselected color the Selected setter uses.
        /// </summary>
        private void WinQUserTab_MouseLeave(object sender, EventArgs e)
        {
            if (!Selected)
                this.BackColor = System.Drawing.Color.Transparent;
        }

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so this stays null and only the base
            // disposal runs.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.PortraitBox = new System.Windows.Forms.PictureBox();
            this.UserNameLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.PortraitBox)).BeginInit();
            this.SuspendLayout();
            // 
            // PortraitBox
            // 
            this.PortraitBox.Location = new System.Drawing.Point(6, 1);
            this.PortraitBox.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.PortraitBox.Name = "PortraitBox";
            this.PortraitBox.Size = new System.Drawing.Size(48, 48);
            this.PortraitBox.TabIndex = 0;
            this.PortraitBox.TabStop = false;
            // 
            // UserNameLabel
            // 
            this.UserNameLabel.AutoSize = true;
            this.UserNameLabel.Location = new System.Drawing.Point(60, 17);
            this.UserNameLabel.Name = "UserNameLabel";
            this.UserNameLabel.Size = new System.Drawing.Size(43, 17);
            this.UserNameLabel.TabIndex = 1;
            this.UserNameLabel.Text = "label1";
            // 
            // WinQUserTab
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.UserNameLabel);
            this.Controls.Add(this.PortraitBox);
            this.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "WinQUserTab";
            this.Size = new System.Drawing.Size(135, 50);
            this.MouseEnter += new System.EventHandler(this.WinQUserTab_MouseEnter);
            this.MouseLeave += new System.EventHandler(this.WinQUserTab_MouseLeave);
            ((System.ComponentModel.ISupportInitialize)(this.PortraitBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }

}
