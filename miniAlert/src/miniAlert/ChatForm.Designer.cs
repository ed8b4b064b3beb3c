using System.Windows.Forms;

namespace miniAlert
{
    partial class ChatForm
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChatForm));

            contextMenuStrip2 = new ContextMenuStrip(components);
            this.menu_copy = new ToolStripMenuItem();
            this.menu_copyAll = new ToolStripMenuItem();
            toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.menu_about = new ToolStripMenuItem();
            this.pictureBox1 = new PictureBox();
            this.panel1 = new Panel();
            this.richTextBox2 = new RichTextBox();
            this.comboBox1 = new ComboBox();
            this.label_selectLog = new Label();
            this.contextMenuStrip1 = new ContextMenuStrip(components);
            this.panel2 = new Panel();
            this.btn_sendFile = new System.Windows.Forms.Button();
            this.BTNShowMenu = new Button();
            this.richTextBox1 = new RichTextBox();
            this.BTNClose = new Button();
            this.button1 = new Button();
            this.textBox2 = new TextBox();
            this.BTNSendMsg = new Button();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.FileTransferMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.SendFileMenuItem = new ToolStripMenuItem();
            this.FileTransferLogMenuItem = new ToolStripMenuItem();
            this.contextMenuStrip2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.FileTransferMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStrip2
            // 
            contextMenuStrip2.Items.AddRange(new ToolStripItem[] {
            this.menu_copy,
            this.menu_copyAll,
            toolStripSeparator1,
            this.menu_about});
            contextMenuStrip2.Name = "contextMenuStrip2";
            contextMenuStrip2.Size = new System.Drawing.Size(173, 76);
            this.contextMenuStrip2.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip2_Opening);
            // 
            // menu_copy
            // 
            this.menu_copy.Name = "menu_copy";
            this.menu_copy.Size = new System.Drawing.Size(172, 22);
            this.menu_copy.Text = "复制";
            this.menu_copy.Click += new System.EventHandler(this.menu_copy_Click);
            // 
            // menu_copyAll
            // 
            this.menu_copyAll.Name = "menu_copyAll";
            this.menu_copyAll.Size = new System.Drawing.Size(172, 22);
            this.menu_copyAll.Text = "复制所有内容";
            this.menu_copyAll.Click += new System.EventHandler(this.menu_copyAll_Click);
            // 
            // toolStripSeparator1
            // 
            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Size = new System.Drawing.Size(169, 6);
            // 
            // menu_about
            // 
            this.menu_about.Name = "menu_about";
            this.menu_about.Size = new System.Drawing.Size(172, 22);
            this.menu_about.Text = "关于伟峰小秘书(&A)";
            this.menu_about.Click += new System.EventHandler(this.menu_about_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Right)));
            this.pictureBox1.BackColor = System.Drawing.Color.White;
            this.pictureBox1.BackgroundImage = ((System.Drawing.Image)(miniAlert.Properties.Resources.loading));
            this.pictureBox1.BackgroundImageLayout = ImageLayout.Center;
            this.pictureBox1.BorderStyle = BorderStyle.FixedSingle;
            this.pictureBox1.InitialImage = null;
            this.pictureBox1.Location = new System.Drawing.Point(553, 16);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(120, 320);
            this.pictureBox1.TabIndex = 24;
            this.pictureBox1.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Right)));
            this.panel1.Controls.Add(this.richTextBox2);
            this.panel1.Controls.Add(this.comboBox1);
            this.panel1.Controls.Add(this.label_selectLog);
            this.panel1.Location = new System.Drawing.Point(553, 2);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(128, 480);
            this.panel1.TabIndex = 25;
            this.panel1.Visible = false;
            // 
            // richTextBox2
            // 
            this.richTextBox2.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.richTextBox2.ContextMenuStrip = contextMenuStrip2;
            this.richTextBox2.Location = new System.Drawing.Point(0, 4);
            this.richTextBox2.Name = "richTextBox2";
            this.richTextBox2.Size = new System.Drawing.Size(128, 443);
            this.richTextBox2.TabIndex = 26;
            this.richTextBox2.Text = "";
            // 
            // comboBox1
            // 
            this.comboBox1.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Location = new System.Drawing.Point(85, 455);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
            this.comboBox1.Size = new System.Drawing.Size(192, 20);
            this.comboBox1.TabIndex = 25;
            // 
            // label_selectLog
            // 
            this.label_selectLog.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.label_selectLog.AutoSize = true;
            this.label_selectLog.Location = new System.Drawing.Point(2, 458);
            this.label_selectLog.Name = "label_selectLog";
            this.label_selectLog.Size = new System.Drawing.Size(77, 12);
            this.label_selectLog.TabIndex = 24;
            this.label_selectLog.Text = "选择聊天记录";
            // 
            // contextMenuStrip1
            // 
            contextMenuStrip1.Name = "contextMenuStrip1";
            contextMenuStrip1.Size = new System.Drawing.Size(61, 4);
            // 
            // panel2
            // 
            this.panel2.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.panel2.Controls.Add(this.btn_sendFile);
            this.panel2.Controls.Add(this.BTNShowMenu);
            this.panel2.Controls.Add(this.richTextBox1);
            this.panel2.Controls.Add(this.BTNClose);
            this.panel2.Controls.Add(this.button1);
            this.panel2.Controls.Add(this.textBox2);
            this.panel2.Controls.Add(this.BTNSendMsg);
            this.panel2.Location = new System.Drawing.Point(3, 2);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(544, 480);
            this.panel2.TabIndex = 26;
            this.panel2.Paint += new System.Windows.Forms.PaintEventHandler(this.panel2_Paint);
            // 
            // btn_sendFile
            // 
            this.btn_sendFile.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btn_sendFile.Location = new System.Drawing.Point(304, 454);
            this.btn_sendFile.Name = "btn_sendFile";
            this.btn_sendFile.Size = new System.Drawing.Size(75, 23);
            this.btn_sendFile.TabIndex = 33;
            this.btn_sendFile.Text = "发文件◢";
            this.btn_sendFile.UseVisualStyleBackColor = true;
            this.btn_sendFile.Click += new System.EventHandler(this.btn_sendFile_Click);
            // 
            // BTNShowMenu
            // 
            this.BTNShowMenu.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.BTNShowMenu.Location = new System.Drawing.Point(84, 454);
            this.BTNShowMenu.Name = "BTNShowMenu";
            this.BTNShowMenu.Size = new System.Drawing.Size(25, 23);
            this.BTNShowMenu.TabIndex = 32;
            this.BTNShowMenu.Text = "▼";
            this.BTNShowMenu.UseVisualStyleBackColor = true;
            this.BTNShowMenu.Click += new System.EventHandler(this.BTNShowMenu_Click);
            // 
            // richTextBox1
            // 
            this.richTextBox1.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.richTextBox1.BackColor = System.Drawing.SystemColors.Window;
            this.richTextBox1.BorderStyle = BorderStyle.FixedSingle;
            this.richTextBox1.ContextMenuStrip = contextMenuStrip2;
            this.richTextBox1.Location = new System.Drawing.Point(3, 4);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.LinkClicked += new System.Windows.Forms.LinkClickedEventHandler(this.richTextBox1_LinkClicked);
            this.richTextBox1.ReadOnly = true;
            this.richTextBox1.Size = new System.Drawing.Size(538, 342);
            this.richTextBox1.TabIndex = 29;
            this.richTextBox1.Text = "";
            // 
            // BTNClose
            // 
            this.BTNClose.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.BTNClose.Location = new System.Drawing.Point(466, 454);
            this.BTNClose.Name = "BTNClose";
            this.BTNClose.Size = new System.Drawing.Size(75, 23);
            this.BTNClose.TabIndex = 31;
            this.BTNClose.Text = "关闭(&C)";
            this.BTNClose.UseVisualStyleBackColor = true;
            this.BTNClose.Click += new System.EventHandler(this.BTNClose_Click);
            // 
            // button1
            // 
            this.button1.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.button1.Location = new System.Drawing.Point(385, 454);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 30;
            this.button1.Text = "聊天记录>>";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // textBox2
            // 
            this.textBox2.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.textBox2.Location = new System.Drawing.Point(3, 352);
            this.textBox2.Multiline = true;
            this.textBox2.Name = "textBox2";
            this.textBox2.Size = new System.Drawing.Size(538, 95);
            this.textBox2.TabIndex = 27;
            // 
            // BTNSendMsg
            // 
            this.BTNSendMsg.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.BTNSendMsg.Location = new System.Drawing.Point(3, 454);
            this.BTNSendMsg.Name = "BTNSendMsg";
            this.BTNSendMsg.Size = new System.Drawing.Size(75, 23);
            this.BTNSendMsg.TabIndex = 28;
            this.BTNSendMsg.Text = "发送(&S)";
            this.BTNSendMsg.UseVisualStyleBackColor = true;
            this.BTNSendMsg.Click += new System.EventHandler(this.BTNSendMsg_Click);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // FileTransferMenu
            // 
            this.FileTransferMenu.Items.AddRange(new ToolStripItem[] {
            this.SendFileMenuItem,
            this.FileTransferLogMenuItem});
            this.FileTransferMenu.Name = "FileTransferMenu";
            this.FileTransferMenu.Size = new System.Drawing.Size(143, 48);
            // 
            // SendFileMenuItem
            // 
            this.SendFileMenuItem.Name = "SendFileMenuItem";
            this.SendFileMenuItem.Size = new System.Drawing.Size(142, 22);
            this.SendFileMenuItem.Text = "发送文件";
            this.SendFileMenuItem.Click += new System.EventHandler(this.SendFileMenuItem_Click);
            // 
            // FileTransferLogMenuItem
            // 
            this.FileTransferLogMenuItem.Name = "FileTransferLogMenuItem";
            this.FileTransferLogMenuItem.Size = new System.Drawing.Size(142, 22);
            this.FileTransferLogMenuItem.Text = "文件接收记录";
            this.FileTransferLogMenuItem.Click += new System.EventHandler(this.FileTransferLogMenuItem_Click);
            // 
            // ChatForm
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(686, 485);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.panel2);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(600, 460);
            this.Name = "ChatForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Text = "ChatForm";
            this.Deactivate += new System.EventHandler(this.ChatForm_Deactivate);
            this.Load += new System.EventHandler(this.ChatForm_Load);
            this.Activated += new System.EventHandler(this.ChatForm_Activated);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.ChatForm_DragDrop);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.ChatForm_DragEnter);
            this.FormClosing += new FormClosingEventHandler(this.ChatForm_FormClosing);
            contextMenuStrip2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.FileTransferMenu.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

       
    }
}
