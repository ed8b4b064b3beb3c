/*
 * Shows a borderless popup grid of faces drawn from one image resource, highlights the cell under
 * the mouse, and on a click appends the matching face name to a caller's text box. MouseMove turns
 * the pointer position into a column and row, stores them with a highlight rectangle and repaints,
 * and Paint draws the image with that rectangle. MouseClick uses the same cell arithmetic to index
 * faceName and then closes the form, which also closes whenever it loses activation.
 */
using System;
using System.Windows.Forms;
using System.Drawing;


namespace miniAlert
{
    public class SelectFaceForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Highlight outline for the hovered cell, one pixel smaller than the 27-pixel cell so
        /// adjacent outlines do not overlap.
        /// </summary>
        private Rectangle m_activeFace;
        /// <summary>
        /// Starts at -1 so the first move onto any cell, including column 0 row 0, counts as a
        /// change.
        /// </summary>
        private int m_activeCol = -1;
        private int m_activeRow = -1;
        private int m_selectedIndex;

        /// <summary>
        /// Read row-major with 15 names per row, so the name for column c and row r is at index
        /// r*15 + c.
        /// </summary>
        private string[] faceName = {"微笑","撇嘴","色","发呆","得意","流泪"
,"害羞","闭嘴","睡","大哭"
,"尴尬","发怒","调皮","呲牙","惊讶"
,"难过","酷","冷汗","抓狂","吐"
,"偷笑","可爱","白眼","傲慢","饥饿"
,"困","惊恐","流汗","憨笑","大兵"
,"奋斗","咒骂","疑问","嘘","晕"
,"折磨","衰","骷髅","敲打","再见"
,"擦汗","抠鼻","鼓掌","糗大了","坏笑"
,"左哼哼","右哼哼","哈欠","鄙视","委屈"
,"快哭了","阴险","亲亲","吓","可怜"
,"菜刀","西瓜","啤酒","篮球","乒乓"
,"咖啡","饭","猪头","玫瑰","凋谢"
,"示爱","爱心","心碎","蛋糕","闪电"
,"炸弹","刀","足球","瓢虫","便便"
,"月亮","太阳","礼物","拥抱","强"
,"弱","握手","胜利","抱拳","勾引"
,"拳头","差劲","爱你","NO","OK"
,"爱情","飞吻","跳跳","发抖","怄火"
,"转圈","磕头","回头","跳绳","挥手"
,"激动","街舞","献吻","左太极","右太极"          
        };


        private System.Drawing.Image m_faceImage = null;
        private int m_faceSize = 27;
        private int m_padding = 8;

        /// <summary>
        /// The caller must set this before a face is clicked, because the chosen name is appended
        /// to its text.
        /// </summary>
        public TextBox resultField=null;

        private System.ComponentModel.IContainer components = null;

        public SelectFaceForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Closing on deactivation makes the popup dismiss itself as soon as the user clicks
        /// elsewhere.
        /// </summary>
        private void SelectFaceForm_Deactivate(object sender, EventArgs e)
        {
            this.Close();
        }

        private void SelectFaceForm_Paint(object sender, PaintEventArgs e)
        {
            
            Image img;

            // Loads the resource once and caches it, and Dispose releases it.
            if (m_faceImage != null)
                img = m_faceImage;
            else
                img = m_faceImage = Properties.Resources.facebk;

            // Draws into an off-screen buffer and renders it in one step to avoid flicker,
            // disposing the buffer after each paint.
            BufferedGraphicsContext context = BufferedGraphicsManager.Current;
            BufferedGraphics bufferedGraphics = context.Allocate(e.Graphics, this.ClientRectangle);
            Graphics g = bufferedGraphics.Graphics;

            g.Clear(SystemColors.Control);

            Rectangle r=this.ClientRectangle;
            r.Inflate(new Size(-1, -1));

            g.FillRectangle(Brushes.White, this.ClientRectangle);
            g.DrawRectangle(Pens.Gray, r);

            g.DrawImage(img, new Point(m_padding, m_padding));
            

            g.DrawRectangle(Pens.Red, m_activeFace);

            bufferedGraphics.Render(e.Graphics);
            bufferedGraphics.Dispose();
        }

        private void SelectFaceForm_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.X >= m_padding && e.X < this.Width - m_padding
            && e.Y >= m_padding && e.Y < this.Height - m_padding)
            {
                int mouseX = e.X - m_padding;
                int mouseY = e.Y - m_padding;

                // For example, a pointer at (50, 40) gives offsets (42, 32), so the column is
                // 42/27 floored, which is 1, and the row is also 1.
                int currX = (int)Math.Floor((decimal)mouseX / m_faceSize);
                int currY = (int)Math.Floor((decimal)mouseY / m_faceSize);


                // Repaints only when the pointer enters a different cell.
                if (currX != m_activeCol || currY != m_activeRow)
                {
                    m_activeFace = new Rectangle(m_padding + m_faceSize * currX,
                        m_padding + m_faceSize * currY, m_faceSize - 1, m_faceSize - 1);
                    this.Invalidate();

                    m_activeCol = currX;
                    m_activeRow = currY;
                }

            }
        }

        private void SelectFaceForm_MouseClick(object sender, MouseEventArgs e)
        {
            int mouseX = e.X - m_padding;
            int mouseY = e.Y - m_padding;

            int currX = (int)Math.Floor((decimal)mouseX / m_faceSize);
            int currY = (int)Math.Floor((decimal)mouseY / m_faceSize);

            // Continuing the example, row 1 and column 1 give index 16. Clicks in the left or top
            // padding floor to -1.
            m_selectedIndex = currY*15 + currX;

            // A click outside the grid, including the padding, gives a column outside 0 to 14 or
            // an index outside the array, and it only closes the form.
            if (currX < 0 || currX >= 15 || m_selectedIndex < 0 || m_selectedIndex >= faceName.Length)
            {
                this.Close();
                return;
            }

            // Adds a slash, the name and a space after the existing text.
            resultField.Text = resultField.Text + "/" + faceName[m_selectedIndex]+" ";

            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing && m_faceImage != null)
                m_faceImage.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // SelectFaceForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(421, 205);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "SelectFaceForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "SelectFaceForm";
            this.Deactivate += new System.EventHandler(this.SelectFaceForm_Deactivate);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.SelectFaceForm_Paint);
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.SelectFaceForm_MouseClick);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.SelectFaceForm_MouseMove);
            this.ResumeLayout(false);
        }
    }
}
