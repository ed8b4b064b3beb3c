/*
 * A small tool window with a caption label, a read-only multiline text box and a close button;
 * callers fill the public label1 and textBox1 and place the window.
 */
using System;
using System.Windows.Forms;

namespace miniAlert
{
    /// <summary>
    /// 定时提醒还有多少待办事宜没有处理，显示在屏幕右下角。
    /// </summary>
    public class AlertFormTodo : System.Windows.Forms.Form
    {
        public Label label1;
        public TextBox textBox1;
        private Button button_close;

        public AlertFormTodo()
        {
            InitializeComponent();
        }

        private void button_close_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.button_close = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(256, 20);
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(14, 38);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            this.textBox1.Size = new System.Drawing.Size(254, 60);
            // 
            // button_close
            // 
            this.button_close.Location = new System.Drawing.Point(193, 106);
            this.button_close.Name = "button_close";
            this.button_close.Size = new System.Drawing.Size(75, 25);
            this.button_close.Text = "关闭";
            this.button_close.Click += new System.EventHandler(this.button_close_Click);
            // 
            // AlertFormTodo
            // 
            this.ClientSize = new System.Drawing.Size(280, 140);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.button_close);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "AlertFormTodo";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "小秘书提醒";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
