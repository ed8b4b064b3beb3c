/*
 * Reuses ReplyForm unchanged, except for the prompt and title set after the base constructor has
 * built the controls.
 */
using System;
using System.Windows.Forms;

namespace miniAlert
{
    /// <summary>
    /// 回复论坛主题：把输入的回复和抄送人提交到论坛的 Reply?CreateDocument（sUrl）。
    /// </summary>
    public class ReplyBBSForm : ReplyForm
    {
        public ReplyBBSForm()
        {
            this.label1.Text = "回复内容：";
            this.Name = "ReplyBBSForm";
            this.Text = "论坛回复";
        }
    }
}
