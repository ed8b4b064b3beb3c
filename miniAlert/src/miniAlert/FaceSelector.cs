/*
 * Paints the face image at an 8-pixel offset with a light grey 15 by 7 grid over it. On each click
 * it works out which cell was hit before MouseClick handlers run, so they can read SelectedIndex.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace miniAlert
{
    /// <summary>
    /// 表情选择：把表情图 FaceImage 按格子显示，点击的格子是 SelectedIndex。
    /// </summary>
    public class FaceSelector : UserControl
    {
        public Image FaceImage;
        /// <summary>
        /// -1 means the last click hit no cell.
        /// </summary>
        public int SelectedIndex = -1;

        // 与 SelectFaceForm 相同：每格 27 像素，边距 8 像素，每行 15 个，共 7 行
        private int m_faceSize = 27;
        private int m_padding = 8;
        private int m_cols = 15;
        private int m_rows = 7;

        public FaceSelector()
        {
            this.DoubleBuffered = true;
            this.BackColor = Color.White;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (FaceImage != null)
                e.Graphics.DrawImage(FaceImage, new Point(m_padding, m_padding));

            // The loops run to <= so the closing edge is drawn: 16 vertical lines for 15 columns,
            // and 8 horizontal lines for 7 rows.
            for (int i = 0; i <= m_cols; i++)
                e.Graphics.DrawLine(Pens.LightGray, m_padding + i * m_faceSize, m_padding, m_padding + i * m_faceSize, m_padding + m_rows * m_faceSize);
            for (int i = 0; i <= m_rows; i++)
                e.Graphics.DrawLine(Pens.LightGray, m_padding, m_padding + i * m_faceSize, m_padding + m_cols * m_faceSize, m_padding + i * m_faceSize);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            // 先算出格子再通知 MouseClick 的处理程序；格子外的点击是 -1
            int col = (int)Math.Floor((decimal)(e.X - m_padding) / m_faceSize);
            int row = (int)Math.Floor((decimal)(e.Y - m_padding) / m_faceSize);

            // Cells are numbered row by row: row 2, column 3 is 2*15+3 = 33, and the last cell is
            // 104.
            if (col < 0 || col >= m_cols || row < 0 || row >= m_rows)
                SelectedIndex = -1;
            else
                SelectedIndex = row * m_cols + col;

            base.OnMouseClick(e);
        }
    }
}
