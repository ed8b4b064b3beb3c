/*
 * Runs the whole download as soon as the dialog is shown. It lists the files named in sFileList,
 * then fetches each one from Form1.g_serverName into the autoupdate folder with the user's
 * credentials while updating the progress bar. It closes itself by setting DialogResult, and with
 * no control box the user cannot close it midway.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace miniAlert
{
    /// <summary>
    /// 下载新版本的文件到 MainPath\autoupdate：全部下载成功返回 OK，否则返回 Cancel。
    /// </summary>
    public class UpdateForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// 第一行是新版本号，以后每行是服务器上的一个文件路径。
        /// </summary>
        public string sFileList = "";
        private Label label_version;
        private ListBox listBox_files;
        private ProgressBar progressBar1;
        private Label label_status;
        private GarvoTec.HttpTool xHttp = new GarvoTec.HttpTool();

        public UpdateForm()
        {
            InitializeComponent();
        }

        private void UpdateForm_Shown(object sender, EventArgs e)
        {
            // For "2.1\nbin/a.dll\n\n", files[0] is "2.1" and only "bin/a.dll" is listed, because
            // empty lines are skipped.
            string[] files = sFileList.Split(new char[] { '\n' });
            label_version.Text = "新版本：" + files[0];
            for (int i = 1; i < files.Length; i++)
                if (files[i] != "")
                    listBox_files.Items.Add(files[i]);
            // Lets the version label and file list paint before the blocking downloads start.
            Application.DoEvents();

            string updateDir = CommonTools.MainPath + "\\autoupdate";
            Directory.CreateDirectory(updateDir);
            // The trailing separator keeps a sibling folder such as autoupdate2 from passing the
            // StartsWith check below.
            updateDir = Path.GetFullPath(updateDir) + Path.DirectorySeparatorChar;
            DialogResult ret = DialogResult.OK;
            foreach (string sFile in listBox_files.Items)
            {
                string localFile = CommonTools.MainPath + "\\autoupdate\\" + CommonTools.GetFileName(sFile);
                label_status.Text = "正在下载：" + CommonTools.GetFileName(sFile);
                progressBar1.Value = 0;
                Application.DoEvents();
                // 文件名必须留在 autoupdate 文件夹之内
                if (!Path.GetFullPath(localFile).StartsWith(updateDir, StringComparison.OrdinalIgnoreCase)
                    || !xHttp.DownloadFile(Form1.g_serverName + sFile, localFile, CommonTools.GetFileName(sFile), Form1.g_userName, Form1.getUserPassword(), progressBar1, false))
                {
                    // The first refused name or failed download stops the loop, and files already
                    // fetched stay on disk.
                    ret = DialogResult.Cancel;
                    break;
                }
            }
            DialogResult = ret;
        }

        private void InitializeComponent()
        {
            this.label_version = new System.Windows.Forms.Label();
            this.listBox_files = new System.Windows.Forms.ListBox();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.label_status = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label_version
            // 
            this.label_version.AutoSize = true;
            this.label_version.Location = new System.Drawing.Point(12, 12);
            this.label_version.Name = "label_version";
            // 
            // listBox_files
            // 
            this.listBox_files.Location = new System.Drawing.Point(14, 34);
            this.listBox_files.Name = "listBox_files";
            this.listBox_files.Size = new System.Drawing.Size(360, 95);
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(14, 138);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(360, 18);
            // 
            // label_status
            // 
            this.label_status.AutoSize = true;
            this.label_status.Location = new System.Drawing.Point(12, 162);
            this.label_status.Name = "label_status";
            // 
            // UpdateForm
            // 
            this.ClientSize = new System.Drawing.Size(388, 186);
            this.ControlBox = false;
            this.Controls.Add(this.label_version);
            this.Controls.Add(this.listBox_files);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.label_status);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "UpdateForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "小秘书升级";
            this.Shown += new System.EventHandler(this.UpdateForm_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
