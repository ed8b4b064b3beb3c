/*
 * Carries the progress and outcome of an HTTP operation to event handlers: a percentage, the
 * server's response text, a state code with its description, an optional local file path and a
 * caller-defined object. Each property simply gets or sets its own private field with no
 * validation, so handlers see exactly what the raiser assigned.
 */
using System;

namespace GarvoTec
{
    public class RenvoNoHttpEventArgs : EventArgs
    {
        /// <summary>
        /// Not range-checked, so values outside 0 to 100 pass through unchanged.
        /// </summary>
        private Int32 m_percent;
        private string m_localFilePath;
        private string m_response;
        private string m_stateText;
        /// <summary>
        /// Holds the default WinHttpState value until the raiser assigns one.
        /// </summary>
        private WinHttpState m_stateCode;
        private object m_userState;

        /// <summary>
        /// 进度百分比
        /// </summary>
        public int Percent
        {
            get { return m_percent; }
            set { m_percent = value; }
        }

        /// <summary>
        /// 服务端响应
        /// </summary>
        public string ServerResponse
        {
            get { return m_response; }
            set { m_response = value; }
        }

        /// <summary>
        /// 状态描述
        /// </summary>
        public string StateText
        {
            get { return m_stateText; }
            set { m_stateText = value; }
        }

        public WinHttpState State
        {
            get { return m_stateCode; }
            set { m_stateCode = value; }
        }

        /// <summary>
        /// 本地文件路径，可能为空
        /// </summary>
        public string LocalFilePath
        {
            get { return m_localFilePath; }
            set { m_localFilePath = value; }
        }

        /// <summary>
        /// 用户自定义状态，请求时填写
        /// </summary>
        public object UserState
        {
            get { return m_userState; }
            set { m_userState = value; }
        }
    }
}
