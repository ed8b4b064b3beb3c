/*
 * Holds the data for sending a form over HTTP. WinFormData collects name/value fields and file
 * uploads in two separate lists, each kept in the order it was appended. RequestState carries what
 * one request needs across asynchronous steps: the request and response objects, streams, byte
 * arrays for header, body and tail, counters for bytes read, written and total, a progress bar and
 * a callback with caller state. Its constructor zeroes the cursors and counters and allocates a
 * 5120-byte working buffer. The remaining arrays, lists and streams start out null.
 */
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Web;
using System.Net;
using System.Threading;
using System.Windows.Forms;

namespace GarvoTec
{
    public class WinFormField
    {
        public string FieldName;
        public string Value;
        /// <summary>
        /// Stores both arguments as given, with no check for null or empty values.
        /// </summary>
        public WinFormField(string fieldName, string value)
        {
            this.FieldName = fieldName;
            this.Value = value;
        }
    }

    public class WinFormFileUpload
    {
        public string FieldName;
        public string FilePath;
        public WinFormFileUpload(string fieldName, string filePath)
        {
            this.FieldName = fieldName;
            this.FilePath = filePath;
        }
    }

    public class WinFormData
    {
        private List<WinFormField> m_fieldList;
        public List<WinFormField> FieldList
        {
            get { return m_fieldList; }
        }
        private List<WinFormFileUpload> m_fileUpload;
        public List<WinFormFileUpload> File
        {
            get { return m_fileUpload; }
        }

        /// <summary>
        /// Both lists are created here and have no setters, so FieldList and File never return
        /// null.
        /// </summary>
        public WinFormData()
        {
            m_fieldList = new List<WinFormField>();
            m_fileUpload = new List<WinFormFileUpload>();
        }

        //添加键值对
        public bool AppendField(string fieldName, string fieldValue)
        {
            // Duplicate field names are kept as separate entries, and the result is always true.
            m_fieldList.Add(new WinFormField(fieldName, fieldValue));
            return true;
        }
        //添加文件
        public bool AppendFile(string fieldName, string filePath)
        {
            // Only the path is recorded; the file is not opened or checked here, and the result is
            // always true.
            m_fileUpload.Add(new WinFormFileUpload(fieldName, filePath));
            return true;
        }
    }

    public class RequestState
    {
        public int CurrentDataType;
        public int CurrentFileIndex;
        public string FormFieldData;
        public int ByteWriting;
        #region 系统工具信息
        public List<WinFormFileUpload> FileUpload;
        public string FileName;
        #endregion
        #region 回调方法参数
        public string sResult;
        public bool IsTimeout;
        public Stream dataStream;
        public HttpWebRequest request;
        public HttpWebResponse response;
        public RegisteredWaitHandle waitHandle;
        public FileStream fs;
        #endregion
        #region 发起请求的参数
        //公开的共有属性
        public byte[] buffer;
        //公开的共有属性
        public byte[] PostData;
        //公开的共有属性
        public byte[] Header;
        //公开的共有属性
        public byte[] Tail;

        public int PostDataLength;

        //公开的共有属性
        public string FilePath = "";

        public string UserName;
        //公开的共有属性
        public string Password;
        //公开的共有属性

        public ProgressBar progressBar;
        #endregion
        #region 响应
        //公开的共有属性 已经读取的字节数
        public int byteRead = 0;
        //公开的共有属性
        public long byteWritten = 0;
        //公开的共有属性 一共要读取字节数
        public long byteTotal = 0;
        public StringBuilder sb;
        public byte[] stringBuf;
        public MemoryStream ms;
        public HttpCompleteDelegate callback;
        public object UserState;
        #endregion
        public RequestState()
        {
            CurrentDataType = 0;
            CurrentFileIndex = 0;
            FilePath = "";
            // A fixed 5120-byte buffer is allocated per request; other byte arrays are left for
            // the caller to assign.
            buffer = new byte[5120];
            sResult = "";
            dataStream = null;
            request = null;
            response = null;
            waitHandle = null;
            fs = null;
            IsTimeout = false;
            byteRead = 0;
        }
    }
}
