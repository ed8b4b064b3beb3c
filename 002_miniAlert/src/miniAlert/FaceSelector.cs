using System;
using System.Drawing;
using System.Windows.Forms;

namespace WindowsFormsApplication4
{
    /// <summary>
    /// 表情选择：把表情图 FaceImage 按格子显示，点击的格子是 SelectedIndex。
    /// </summary>
    public class FaceSelector : UserControl
    {
        public Image FaceImage;
        public int SelectedIndex = -1;
    }
}
