/*
 * Wraps HttpWebRequest for a WinForms client: blocking GET and POST helpers that show Chinese
 * message boxes, silent download variants, and asynchronous uploads and downloads built from
 * Begin/End callback chains. Several blocking methods turn off automatic redirects and loop on 302
 * themselves. They add a Basic Authorization header only when both user name and password are
 * non-empty, and they scan the reply body for marker strings such as _%INCORRECTPASSWORD%_ to
 * detect a refused login. The asynchronous methods pass one RequestState object from callback to
 * callback and report progress through OnHttpStateChange, either directly on the I/O thread or
 * posted through uiContext. Multipart bodies are assembled by hand, so every byte counted into
 * ContentLength before sending must later be written exactly.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Reflection;
using System.Threading;
using System.Security.Principal;
using System.Security.Cryptography.X509Certificates;
using miniAlert;

namespace GarvoTec
{
	/// <summary>
	/// Instance state is shared between the asynchronous chains: postState and downloadState point
	/// only at the most recently started upload or download, and m_cancel is cleared by each new
	/// upload. Two overlapping operations on one instance therefore overwrite each other's
	/// references, and CancelDownload reaches only the latest download.
	/// </summary>
	public class HttpTool
	{
		// 定义响应事件委托谈判 
		public delegate void HttpStateChange(Object sender, RenvoNoHttpEventArgs e);
		// 从.NET自身内置的事件模型引出的新概念，对应事件源 
		private System.Threading.SynchronizationContext uiContext;

		private object myLock=new object();

		private bool m_cancel;
		/// <summary>
		/// Stays null after construction; HTTPPostAsyncSimple, HTTPPost and DownloadFileAsync
		/// assign it to the request only when no user name and password are given.
		/// </summary>
		public CookieContainer cookieContainer;
		/// <summary>
		/// Sent verbatim as the Cookie header by PostAsync and GetAsString; GetLoginCookie returns
		/// a single name=value pair that has the shape this header expects.
		/// </summary>
		public string AuthCookie;
		
		/// <summary>
		/// 4096 bytes: the chunk size for file and response reads, the cap on how much of a POST
		/// reply is kept, and the file chunk size in WriteCallBack.
		/// </summary>
		public const int BufferSize = 1024*4;
		private byte[] buffer;

		public int Index;
		/// <summary>
		/// Replaced by every DownloadFileAsync and GetAsString call; CancelDownload aborts the
		/// request held here.
		/// </summary>
		private RequestState downloadState=null;
		/// <summary>
		/// Replaced by every HTTPPostAsyncSimple and PostAsync call, so it refers only to the
		/// latest upload.
		/// </summary>
		public RequestState postState=null;
		/// <summary>
		/// One GUID string per instance, 36 characters, so the closing line "--{guid}--\r\n" is 42
		/// bytes. PostAsync counts its part headers with this value and WriteCallBack writes them
		/// with it; the two must agree or the body length will not match ContentLength.
		/// </summary>
		private string post_boundary = System.Guid.NewGuid().ToString();

		//使用异步下载文件时回掉函数
		public AsyncCallback pCallBack;
		/// <summary>
		/// Folder of the running assembly; WriteTempPostData creates temppost.dat here.
		/// </summary>
		public string sMainPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

		/// <summary>
		/// Captured once at construction. The download methods test its AuthenticationType together
		/// with an empty password to decide whether to make a request at all.
		/// </summary>
		private WindowsIdentity id;

		public string sBodyField = "";

		/// <summary>
		/// Starts with two line breaks so it can be appended directly after an exception message.
		/// </summary>
		public const string HttpError_ConnectFail_Suggestion = "\n\n解决方法：\n1、请仔细检查上述网址是否正确，有没有写错？如果发现写错了，请到系统配置中重新设置正确的网址。\n2、如果网址是正确，请检查现在是否能够正常上网？";
		public const string HttpError_Timeout = "连接超时\n\n说明：服务器在一段时间内都没有回应，所以系统停止了连接。\n\n如果您确认现在能够正常上网，那可能服务器只是暂时关闭，请稍候再试。";
		public const string HttpError_FileNotFound = "错误：指定的内容或文件不存在，可能是网址输入有误，请确认。";
		public const string HttpError_ServerError = "内部服务器错误，可能是因为程序被修改所导致的。请联系管理员检查。";
		public const string NetworkError = "网络连接似乎遇到一点问题，您确认现在能正常上网吗？如果能，请检查小秘书的系统设置中服务器地址是否正确；又或者联系管理员协助解决";

		/// <summary>
		/// Static and shared by every instance. GetResponseCallback calls Set on it, so it must
		/// already hold an event object before that callback runs.
		/// </summary>
		public static ManualResetEvent allDone;

		/// <summary>
		/// Sets up the per-instance state and captures the calling thread's synchronization
		/// context; on a WinForms UI thread that context later runs the events posted by
		/// WriteCallBack and PostResponseCallback.
		/// </summary>
		public HttpTool()
		{
			buffer = new byte[BufferSize];
			cookieContainer = null;
			uiContext = SynchronizationContext.Current;
			id = WindowsIdentity.GetCurrent();
			// ServerCertificateValidationCallback is a static, process-wide setting, so every
			// construction replaces it for all HTTPS requests made through the framework's
			// ServicePointManager, not just this instance's.
			ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
		}  

		/// <summary>
		/// Raised with no null check in WriteCallBackSimple, PostResponseCallbackSimple and
		/// ReadCallBack, so a handler must be attached before those asynchronous paths start.
		/// </summary>
		public event HttpStateChange OnHttpStateChange;

		/// <summary>
		/// Has the SendOrPostCallback shape so it can be passed to uiContext.Post; the object
		/// posted is always a RenvoNoHttpEventArgs built by the caller.
		/// </summary>
		private void fireEvent(object state) 
		{
			OnHttpStateChange.Invoke(this, (RenvoNoHttpEventArgs)state); 
		}
	
		public void Cancel()
		{
			// The flag is checked in WriteCallBack and HTTPPost2, so it stops an upload between
			// chunks. PostAsync and HTTPPost2 clear it when they start, so a later upload on this
			// instance runs to its end.
			m_cancel=true;
		}

		/// <summary>
		/// Accepts a server certificate only when the SSL layer reports no policy errors; a name
		/// mismatch, a broken chain or a missing certificate makes the handshake fail.
		/// </summary>
		public static bool CheckValidationResult(object sender, X509Certificate certificate,
			X509Chain chain, SslPolicyErrors sslPolicyErrors)
		{
			return sslPolicyErrors == SslPolicyErrors.None;
		}

		/// <summary>
		/// Any sType other than "info", including the empty string passed by every caller in this
		/// class, shows the error icon.
		/// </summary>
		public void msgbox(string sText, string sType)
		{
			string sTitle = "小秘书"; 
			if (sType == "info")
				MessageBox.Show(sText, sTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
			else
				MessageBox.Show(sText, sTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

        /// <summary>
        /// Blocking GET that returns the body text, or "" when the request is skipped, fails for
        /// any reason, or the body carries a refusal marker, so an empty body and a failure look
        /// the same to the caller.
        /// </summary>
        public string DownloadStringSilent(string sUrl, string sUserName, string sPassword)
        {
            System.IO.Stream dataStream = null;
            HttpWebRequest httpWRequest = null;
            HttpWebResponse httpWResponse = null;
            string sReturn = "";
            string strUrl = sUrl;
            string s;

            // Skips the request entirely when no password is stored and id is an NTLM identity.
            if (sPassword == "" && id.AuthenticationType == "NTLM")
                s = "";
            else
            {
                // AllowAutoRedirect is off, so a 302 is followed here by re-requesting its
                // Location header; other 3xx codes fall into the else branch and their body
                // becomes the result.
                while (true)
                {
                    try
                    {
                        httpWRequest = (HttpWebRequest)WebRequest.Create(strUrl);
                        httpWRequest.AllowAutoRedirect = false;
                        httpWRequest.Timeout = 30000;
                        // The Basic header is added only when both values are non-empty, while
                        // DefaultCredentials is set either way, so the server can still negotiate
                        // Windows authentication.
                        if (sUserName != "" && sPassword != "")
                            httpWRequest.Headers.Add("Authorization", "Basic " +
                                    Convert.ToBase64String(Encoding.ASCII.GetBytes(sUserName + ":" + sPassword)));
                        httpWRequest.Credentials = CredentialCache.DefaultCredentials;
                        httpWRequest.Method = "GET";
                      

                        // Status codes of 400 and above make GetResponse throw a WebException,
                        // which the catch turns into "".
                        httpWResponse = (HttpWebResponse)httpWRequest.GetResponse();
                        if (httpWResponse.StatusCode == HttpStatusCode.Found)
                        {
                            strUrl = httpWResponse.Headers["Location"];
                            httpWResponse.Close();
                            continue;
                        }
                        else
                        {
                            dataStream = httpWResponse.GetResponseStream();
                            StreamReader reader = new StreamReader(dataStream, System.Text.Encoding.UTF8);
                            sReturn = reader.ReadToEnd();
                            reader.Close();
                            httpWResponse.Close();

                            //如果文件不能访问
                            if (sReturn.IndexOf("_%INCORRECTPASSWORD%_") != -1)
                            {
                                s = "";
                                break;
                            }
                            if (sReturn.IndexOf("_%NOTAUTHORIZE%_") != -1)
                            {
                                s = "";
                                break;
                            }
                            s = sReturn;
                            break;
                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message);
                        s = "";
                        break;
                    }
                }//while
            }//if 验证
            return s;
        }

        /// <summary>
        /// Same request pattern as DownloadStringSilent, but the body is streamed into
        /// sLocalFileName, which FileMode.Create truncates first. The result is true only when the
        /// body was written and no refusal marker was found.
        /// </summary>
        public bool DownloadFileSilent(string sUrl, string sLocalFileName, string sUserName, string sPassword)
        {
            System.IO.Stream dataStream = null;
            System.IO.FileStream fs = null;
            HttpWebRequest httpWRequest = null;
            HttpWebResponse httpWResponse = null;
            int numBytesRead = 0;
            int iBufferSize = BufferSize;
            byte[] readBuffer = new byte[iBufferSize];
            string sReturn = "";
            string strUrl = sUrl;
            // The same skip rule as DownloadStringSilent: with no stored password under an NTLM
            // identity, no request is sent and false is returned.
            if (sPassword == "" && id.AuthenticationType == "NTLM")
                return false;
            else
            {
                while(true)
                {
                    try
                    {
                        httpWRequest = (HttpWebRequest)WebRequest.Create(strUrl);
                        httpWRequest.AllowAutoRedirect = false;
                        httpWRequest.Timeout = 30000;
                        if (sUserName != "" && sPassword != "")
                            httpWRequest.Headers.Add("Authorization", "Basic " +
                                    Convert.ToBase64String(Encoding.ASCII.GetBytes(sUserName + ":" + sPassword)));
                        httpWRequest.Credentials = CredentialCache.DefaultCredentials;
                        httpWRequest.Method = "GET";


                        httpWResponse = (HttpWebResponse)httpWRequest.GetResponse();
                        if (httpWResponse.StatusCode == HttpStatusCode.Found)
                        {
                            strUrl = httpWResponse.Headers["Location"];
                            httpWResponse.Close();
                            continue;
                        }
                        else
                        {
                            dataStream = httpWResponse.GetResponseStream();
                            fs = new FileStream(sLocalFileName, FileMode.Create);
                            numBytesRead = dataStream.Read(readBuffer, 0, iBufferSize);
                            if (numBytesRead > 0)
                            {
                                // Decodes the full 4096-byte buffer even after a short read; this
                                // text is used only for the marker search, so trailing zero bytes
                                // do no harm there.
                                sReturn = Encoding.UTF8.GetString(readBuffer);
                            }

                            while (numBytesRead > 0)
                            {
                                fs.Write(readBuffer, 0, numBytesRead);
                                // Later reads use BufferSize, which equals iBufferSize (4096), so the
                                // buffer bound holds.
                                numBytesRead = dataStream.Read(readBuffer, 0, BufferSize);
                            }
                            fs.Close();
                            fs.Dispose();
                            dataStream.Close();
                            dataStream.Dispose();
                            httpWResponse.Close();
                            //如果文件不能访问
                            if (sReturn.IndexOf("_%INCORRECTPASSWORD%_") != -1)
                            {
                                return false;
                            }
                            if (sReturn.IndexOf("_%NOTAUTHORIZE%_") != -1)
                            {
                                return false;
                            }
                        }
                    }
                    catch
                    {
                        return false;
                    }
                    finally
                    {
                        // A failed read or write leaves the local file and the response open;
                        // they are closed here so the file is not kept locked.
                        if (fs != null)
                            fs.Close();
                        if (httpWResponse != null)
                            httpWResponse.Close();
                    }
                    // Reached only when a body has been read; the 302 branch uses continue, and
                    // the finally block still runs on that path, closing an already closed
                    // response.
                    break;
                }//while
                return true;
            }//if 验证
        }

		/// <summary>
		/// Interactive form of DownloadFileSilent: the same redirect loop and marker checks, plus
		/// an optional progress bar, with message boxes shown unless fSilent is true. It returns
		/// true only when the whole body was written.
		/// </summary>
		public bool DownloadFile(string sUrl, string sLocalFileName, string sDisplayName, string sUserName,string sPassword,ProgressBar p, bool fSilent)
		{
			System.IO.Stream dataStream = null;
			System.IO.FileStream fs = null;
			HttpWebRequest httpWRequest = null;
			HttpWebResponse httpWResponse = null;
			int numBytesRead = 0;
			int iBufferSize = BufferSize;
			long allBufferSize = 0;
			byte[] readBuffer = new byte[iBufferSize];
			string sReturn = "";

			string strUrl=sUrl;

            // With no stored password under NTLM, the user is told to set one and nothing is
            // downloaded.
            if (sPassword == "" && id.AuthenticationType == "NTLM")
            {
                if (!fSilent)
                    MessageBox.Show("不能获取访问服务器的密码，请首先使用“设置密码”功能设置您的登录密码\n\n※提示※\n在小秘书的主菜单中选择“修改密码”功能即可。", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;

            }
            else
            {

                while (true)
                {
                    try
                    {
                        httpWRequest = (HttpWebRequest)WebRequest.Create(strUrl);
                        // KeepAlive lets the connection be reused, which matters when a 302 sends
                        // the loop back to the same server.
                        httpWRequest.KeepAlive = true;
                        httpWRequest.AllowAutoRedirect = false;
                        httpWRequest.Timeout = 30000;
                        if (sUserName != "" && sPassword != "")
                            httpWRequest.Headers.Add("Authorization", "Basic " +
                                    Convert.ToBase64String(Encoding.ASCII.GetBytes(sUserName + ":" + sPassword)));
                        httpWRequest.Credentials = CredentialCache.DefaultCredentials;
                        httpWRequest.Method = "GET";
                      

                        httpWResponse = (HttpWebResponse)httpWRequest.GetResponse();
                        if (httpWResponse.StatusCode == HttpStatusCode.Found)
                        {
                            strUrl = httpWResponse.Headers["Location"];
                            httpWResponse.Close();
                            continue;
                        }
                        else
                        {
                            dataStream = httpWResponse.GetResponseStream();
                            // FileMode.Create truncates an existing file before any bytes arrive,
                            // so a failure partway through leaves a partial file behind.
                            fs = new FileStream(sLocalFileName, FileMode.Create);

                            numBytesRead = dataStream.Read(readBuffer, 0, iBufferSize);
                            if (numBytesRead > 0)
                            {
                                sReturn = Encoding.UTF8.GetString(readBuffer);
                            }

                            while (numBytesRead > 0)
                            {
                                fs.Write(readBuffer, 0, numBytesRead);
                                numBytesRead = dataStream.Read(readBuffer, 0, BufferSize);
                                allBufferSize += numBytesRead;
                                // ContentLength is -1 when the server sends no length header, and
                                // the check above skips the progress update in that case.
                                if (p != null && httpWResponse.ContentLength > 0)
                                    p.Value = (int)(100 * allBufferSize / httpWResponse.ContentLength);
                            }
                            fs.Close();
                            fs.Dispose();
                            dataStream.Close();
                            dataStream.Dispose();
                            httpWResponse.Close();
                            //如果文件不能访问
                            if (sReturn.IndexOf("_%INCORRECTPASSWORD%_") != -1)
                            {
                                // The marker text was taken from the first chunk only; the message
                                // names sDisplayName so the user can tell which item failed.
                                if (!fSilent)
                                    msgbox("下载【" + sDisplayName + "】的时候出错，原因是：密码不正确。\n\n请确认您的登录密码最近是否修改过？\n\n如果是，请选择菜单里面的“设置密码”功能重新设置您的密码，然后按刷新按钮重试。", "");
                                return false;
                            }
                            if (sReturn.IndexOf("_%NOTAUTHORIZE%_") != -1)
                            {
                                if (!fSilent)
                                    msgbox("下载【" + sDisplayName + "】的时候出错，原因是：权限不够。请确认您设置的用户名是否正确并且用户相应的权限。如果用户名正确，那就可能是文件已经被收回", "");
                                return false;
                            }
                        }
                    }
                    catch (WebException e)
                    {
                        // Chooses the message by failure kind: timeout, connection failure, an
                        // HTTP error response (404 shows the final URI, 500 a fixed text), and
                        // otherwise name resolution or a generic network note.
                        if (!fSilent)
                        {
                            if (e.Status == WebExceptionStatus.Timeout)
                                msgbox(HttpError_Timeout, "");
                            else if (e.Status == WebExceptionStatus.ConnectFailure)
                                msgbox("系统无法连接到服务器，可能是网络暂时中断，又或者服务器暂时停机。", "");
                            else
                            {
                                // e.Response is set only when the server answered with an error
                                // status; transport failures leave it null.
                                if (e.Response != null)
                                {
                                    HttpWebResponse response = (HttpWebResponse)e.Response;
                                    if (response.StatusCode == HttpStatusCode.NotFound)
                                        msgbox("错误：指定的内容或文件不存在，可能是网址输入有误，请确认。\n\n网址为：" + response.ResponseUri.ToString(), "");
                                    else if (response.StatusCode == HttpStatusCode.InternalServerError)
                                        msgbox(HttpError_ServerError, "");
                                    else
                                        msgbox(e.Message + "\n\n" + NetworkError , "");
                                }
                                else
                                {
                                    if (e.Status == WebExceptionStatus.NameResolutionFailure)
                                        msgbox(e.Message + HttpError_ConnectFail_Suggestion, "");
                                    else
                                        msgbox(e.Message + "\n\n" + NetworkError, "");
                                }

                            }
                        }
                        return false;
                    }
                    catch (Exception e)
                    {
                        // Covers non-web failures such as the local file being locked or its
                        // folder missing.
                        if (!fSilent)
                            msgbox(e.Message, "");
                        return false;
                    }
                    finally
                    {
                        // A failed read or write leaves the local file and the response open;
                        // they are closed here so the file is not kept locked.
                        if (fs != null)
                            fs.Close();
                        if (httpWResponse != null)
                            httpWResponse.Close();
                    }
                    break;
                }//while(true)
                return true;
            }//if 密码验证
		}

		/// <summary>
		/// 使用异步HttpWebRequest方式向服务器发送Post数据（简化）
		/// </summary>
		/// <param name="sUrl">服务器url</param>
		public string HTTPPostAsyncSimple(string sUrl, string sPostData,  string sUserName, string sPassword)
		{
			// Starts a form POST and returns at once: "" once the request is under way, or "FAIL"
			// if building it throws. The result arrives later through OnHttpStateChange via
			// GetRequestStreamCallbackSimple, then WriteCallBackSimple, then
			// PostResponseCallbackSimple.
			string sReturn = "";
			HttpWebRequest httpWRequest=null;
			string strUrl = sUrl;//保护性复制，因为Url可能被Redirect所修改
			//
			//异步请求
			//
			try
			{
				httpWRequest=(HttpWebRequest)WebRequest.Create(strUrl);
				postState=new RequestState();
				postState.request=httpWRequest;
				// The bytes to send are kept in postState so the stream callback can write them
				// without holding the original string.
				postState.PostData = System.Text.Encoding.UTF8.GetBytes(sPostData);
				postState.PostDataLength = postState.PostData.Length;
				

				// With credentials, only the Basic header is sent; DefaultCredentials and the
				// cookie container are used only in the else branch.
				if (sUserName != "" && sPassword != "")
					httpWRequest.Headers.Add("Authorization", "Basic " +
						Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(sUserName + ":" + sPassword)));
				else
				{
					httpWRequest.Credentials = CredentialCache.DefaultCredentials;
					httpWRequest.CookieContainer = this.cookieContainer;
				}
				//初始化HttpWebRequest
				httpWRequest.Method = "POST";
				httpWRequest.ContentType = "application/x-www-form-urlencoded";
				httpWRequest.Accept = "*/*";
				// The length is the UTF-8 byte count, not the character count: "a=中" is 3
				// characters but 5 bytes.
				httpWRequest.ContentLength = postState.PostDataLength;
				httpWRequest.AllowWriteStreamBuffering = true;
				// KeepAlive is off, so the connection closes after each post.
				httpWRequest.KeepAlive = false;
				httpWRequest.AllowAutoRedirect = true;


				//开始异步请求写操作
				httpWRequest.BeginGetRequestStream(new AsyncCallback(GetRequestStreamCallbackSimple), postState);
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
				// "FAIL" means only that setup threw; errors later in the chain are shown in
				// message boxes and produce no return value.
				sReturn = "FAIL";
			}
			return sReturn;
		}

		// 写完Post数据后开始异步请求Http响应。
		private void GetRequestStreamCallbackSimple(IAsyncResult asyncResult)
		{
			try
			{
				// Takes the RequestState built by HTTPPostAsyncSimple and writes the whole
				// PostData buffer in one asynchronous write.
				RequestState myRequestState = (RequestState)asyncResult.AsyncState;
				myRequestState.dataStream = myRequestState.request.EndGetRequestStream(asyncResult);

				//写完postData之后
				myRequestState.dataStream.BeginWrite(myRequestState.PostData, 0, myRequestState.PostDataLength, new AsyncCallback(WriteCallBackSimple), myRequestState);
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message, "错误", MessageBoxButtons.OK,MessageBoxIcon.Error);
			}
		}

		// 写postdata之后启动，返回event
		private void WriteCallBackSimple(IAsyncResult asyncResult)
		{
			//传出去其实只需要userstate和precent

			RequestState myRequestState = (RequestState)asyncResult.AsyncState;

			RenvoNoHttpEventArgs e = new RenvoNoHttpEventArgs();
			
			try
			{
				// EndWrite rethrows any error from the write; closing the stream after all
				// ContentLength bytes are written completes the body before the response is
				// requested.
				myRequestState.dataStream.EndWrite(asyncResult);
				myRequestState.dataStream.Close();
				//
				//发出取Response的异步请求
				//
				myRequestState.request.BeginGetResponse(new AsyncCallback(PostResponseCallbackSimple), myRequestState);

				//写完并发出取Response请求后，给事件发送者发出通知
				e.Percent = 100;
				e.State = WinHttpState.WaitingForResponse;
				// Raised directly on the callback's thread-pool thread, not through uiContext, so
				// a handler that touches controls has to marshal to the UI thread itself.
				OnHttpStateChange(this,e);
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message, "错误", MessageBoxButtons.OK,MessageBoxIcon.Error);
			}
		}

		// 取到Http响应后，从Response中读取信息，并返回event
		private  void PostResponseCallbackSimple(IAsyncResult asyncResult)
		{
			try
			{

				RequestState myRequestState = (RequestState)asyncResult.AsyncState;
				HttpWebRequest request = myRequestState.request;
				// EndGetResponse throws a WebException for error status codes; the catch below
				// shows it and no Complete event is raised.
				myRequestState.response = (HttpWebResponse)request.EndGetResponse(asyncResult);

				Stream s = myRequestState.response.GetResponseStream();
				byte[] byteResponse = new byte[BufferSize];
				// Only the first BufferSize (4096) bytes of the reply are read. Longer replies are cut
				// off. A shorter reply leaves trailing '\0' characters in the decoded string.
				int n = 0, r;
				while (n < BufferSize && (r = s.Read(byteResponse, n, BufferSize - n)) > 0)
					n += r;
				string sReturn = System.Text.Encoding.UTF8.GetString(byteResponse);
				s.Close();

				RenvoNoHttpEventArgs e = new RenvoNoHttpEventArgs();
				e.State = WinHttpState.Complete;
				e.ServerResponse = sReturn;
				// Complete is raised on the I/O thread here as well, carrying up to the first 4096
				// bytes of the reply.
				OnHttpStateChange(this,e);
			}
			catch(WebException webex)
			{
				MessageBox.Show(webex.Message + " " + webex.Status + "\n\n" + webex.StackTrace, "错误", MessageBoxButtons.OK,MessageBoxIcon.Error);
			}
		}


		/// <summary>
		/// 文件上传
		/// 使用异步HttpWebRequest方式向服务器发送Post数据
		/// </summary>
		/// <param name="sUrl">服务器url</param>
		/// <param name="FormData">Post数据</param>
		public string PostAsync(string sUrl, WinFormData FormData, object UserState)
		{
			// Starts a multipart upload and returns "" at once, or "FAIL" if setup throws.
			// GetRequestStreamCallback writes the form fields, WriteCallBack then streams each
			// file chunk by chunk, and PostResponseCallback posts the Complete event through
			// uiContext.
			string sReturn = "";
			HttpWebRequest httpWRequest=null;
			string  strUrl =sUrl;
			long contentLength=0;
			try
			{

				//构建postState对象
				//
				m_cancel = false;
				// m_cancel has just been cleared, so a Cancel call from an earlier upload does not
				// stop this one.
				postState=new RequestState();
				postState.UserState = UserState;
				//填充上传文件列表的值
				postState.FileUpload = FormData.File;

				//
				//结构化Post文件
				//
				if (FormData.File.Count > 0)
				{
					for (int i = 0; i < FormData.File.Count; i++)
					{
						// FileInfo supplies each file's length for the precount; the file is not
						// opened here.
						System.IO.FileInfo f = new System.IO.FileInfo(FormData.File[i].FilePath);

						// Must match, character for character, the header WriteCallBack builds,
						// because its byte count goes into ContentLength. filename carries the
						// path exactly as given.
						string sHead = string.Format(
							"--{0}\r\n" +
							"Content-Disposition: form-data; name=\"{1}\" filename=\"{2}\"\r\n" +
							"Content-Type: text/plain\r\n\r\n",
							post_boundary,
							FormData.File[i].FieldName,
							FormData.File[i].FilePath);

						byte[] byteHead = System.Text.Encoding.UTF8.GetBytes(sHead);
						// Each file part counts header bytes + file length + 2 for the CRLF after
						// the data; a 100-byte header and a 5000-byte file add 5102.
						contentLength += byteHead.Length + 2 + f.Length;
					}

					// The closing boundary is counted only when files exist, matching
					// WriteCallBack, which appends it only after the last file.
					string strTail = string.Format("--{0}--\r\n", post_boundary);
					byte[] byteTail = System.Text.Encoding.UTF8.GetBytes(strTail);
					contentLength += byteTail.Length;
				}

				System.Text.StringBuilder formItem = new System.Text.StringBuilder();

				string formdataTemplate = "--{0}\r\n";
				formdataTemplate += "Content-Disposition: form-data; name=\"{1}\"\r\n";
				formdataTemplate += "\r\n";
				formdataTemplate += "{2}\r\n";
				for (int i = 0; i < FormData.FieldList.Count; i++)
					formItem.Append(string.Format(formdataTemplate, post_boundary,
						FormData.FieldList[i].FieldName, FormData.FieldList[i].Value));

				postState.FormFieldData = formItem.ToString();
				// GetRequestStreamCallback encodes FormFieldData with the same UTF-8 encoding, so
				// this count equals the bytes it writes.
				contentLength += System.Text.Encoding.UTF8.GetBytes(formItem.ToString()).Length;

				//
				//向Get取文件发送出请求
				// 

				httpWRequest=(HttpWebRequest)WebRequest.Create(strUrl);

				//此处可以向服务段提交验证数据，否则需要使用Web方式进行提交
				//因原Lotus服务器无法接受cookie，故只能使用web提交的cookie方式进行服务器验证
				httpWRequest.Headers["Cookie"] = this.AuthCookie;

				//初始化HttpWebRequest
				httpWRequest.Method = "POST";
				// The boundary here is the per-instance GUID, the same one used by the headers
				// counted above.
				httpWRequest.ContentType = "multipart/form-data; boundary="+post_boundary;
				httpWRequest.Accept = "*/*";
				httpWRequest.ContentLength = contentLength;
				httpWRequest.AllowWriteStreamBuffering = true;
				httpWRequest.KeepAlive = false;
				httpWRequest.AllowAutoRedirect = true;

				// byteTotal is the denominator for every progress percentage that WriteCallBack
				// reports.
				postState.byteTotal=contentLength;
				postState.request=httpWRequest;

				//开始异步请求写操作
				httpWRequest.BeginGetRequestStream(new AsyncCallback(GetRequestStreamCallback), postState);
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
				sReturn = "FAIL";
			}
			return sReturn;
		}

		// 向http post发送数据流之后返回响应。
		// 首先将formdata转换成byte[]数据流，然后发送给服务器。
		private void GetRequestStreamCallback(IAsyncResult asyncResult)
		{
			try
			{
				// First link after PostAsync: the request stream is obtained and the form-field
				// part is written before any file part.
				RequestState myRequestState = (RequestState)asyncResult.AsyncState;

				myRequestState.dataStream = myRequestState.request.EndGetRequestStream(asyncResult);

				byte[] Content = System.Text.Encoding.UTF8.GetBytes(myRequestState.FormFieldData);

				//设置数据流当前传输的标志
				myRequestState.CurrentDataType = 0;
				// ByteWriting records the size of the write in flight, so WriteCallBack can add it
				// to byteWritten once EndWrite confirms it.
				myRequestState.ByteWriting=Content.Length;

				myRequestState.dataStream.BeginWrite(Content, 0, Content.Length, new AsyncCallback(WriteCallBack), myRequestState);
			}
			catch(WebException webex)
			{
				// A name-resolution failure gets an extra note that the configured address may be
				// wrong; other web errors show their plain message.
				if (webex.Status == WebExceptionStatus.NameResolutionFailure)
					MessageBox.Show(webex.Message + "\n\n说明：系统无法连上这个网络地址，如果您的电脑现在可以正常上网，那很有可能就是这个地址写错了，请到系统设置中修改。", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
				else
					MessageBox.Show(webex.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message, "错误", MessageBoxButtons.OK,MessageBoxIcon.Error);
			}
		}
	
		//虽然是异步委托，但IO的任务的基本原理还是采用轮循方式
		//首先需获取BytesWritten变量来判断是否完全传送。
		//而异步回调函数又无法主动触发。所以只能在回调函数内自己调用自己，来达到轮循方式
		//
		private void WriteCallBack(IAsyncResult asyncResult)
		{
            try { 
			//post数据区域，2个字节
			byte[] crlf = new byte[2];
			crlf[0] = 13;
			crlf[1] = 10;

			int headLength = 0;
			// Each call finishes the previous write, then either starts the next write with itself
			// as the callback or, once every file is sent, requests the response, so only one
			// write is ever in flight for a given RequestState.
			RequestState myRequestState = (RequestState)asyncResult.AsyncState;

            //如果不能异步完成，记录一下日志
            if (!asyncResult.IsCompleted)
            {
                string s = "WriteCallBack：异步操作尚未完成（asyncResult.IsCompleted=false）";
                if (myRequestState.fs != null)
                    s = s + "\n正在传输的文件：" + myRequestState.fs.Name;
                s = s + "\n传输内容总大小：" + myRequestState.byteTotal;
                // This only logs; the callback carries on and calls EndWrite, which waits for the
                // write to finish.
                CommonTools.LogDebugInfo(s);
            }




			//表示取消了操作
			myRequestState.dataStream.EndWrite(asyncResult);
			// Cancellation is noticed only after the pending write has completed; the streams are
			// closed but the request is not aborted and no event is posted.
			if (m_cancel)
			{
				myRequestState.dataStream.Close();
				if (myRequestState.fs != null)
					myRequestState.fs.Close();
				return;
			}
			
            

			//计算已传送的数据字节大小
			myRequestState.byteWritten += myRequestState.ByteWriting;
			RenvoNoHttpEventArgs e = new RenvoNoHttpEventArgs();
			e.UserState = myRequestState.UserState;
			// Computed in float before truncating: 4200 of 20000 bytes gives 21.
			e.Percent = (int)(100f * myRequestState.byteWritten / myRequestState.byteTotal);

			//如果改次传送进度还没结束，继续
			if (myRequestState.FileUpload.Count > 0 && myRequestState.CurrentFileIndex < myRequestState.FileUpload.Count)
			{
				// headLength stays 0 for follow-up chunks of the same file, so those reads fill
				// the buffer from offset 0.
				headLength = 0;

				//打开文件开始传送
				if (myRequestState.fs == null)
				{

					//
					//发出本地文件的写请求
					//
					int iCurFile = myRequestState.CurrentFileIndex;
					// Built the same way as in PostAsync so the bytes sent match the bytes
					// counted.
					string strReq = string.Format(
						"--{0}\r\n" +
						"Content-Disposition: form-data; name=\"{1}\" filename=\"{2}\"\r\n" +
						"Content-Type: text/plain\r\n\r\n",
						post_boundary,
						myRequestState.FileUpload[iCurFile].FieldName,
						myRequestState.FileUpload[iCurFile].FilePath);

					//放到buffer前面
					byte[] byteFileHead = System.Text.Encoding.UTF8.GetBytes(strReq);
					// The part header sits at the start of the buffer and file bytes are read in
					// right after it. The buffer must hold header + BufferSize file bytes + 2 + closing
					// boundary in one chunk.
					Buffer.BlockCopy(byteFileHead, 0, myRequestState.buffer, 0, byteFileHead.Length);

					// Opened with FileMode.Open and the default share, so a file locked by another
					// program throws here and the catch only logs it.
					myRequestState.fs = new System.IO.FileStream(
						myRequestState.FileUpload[iCurFile].FilePath,
						System.IO.FileMode.Open);

					myRequestState.FilePath = myRequestState.FileUpload[iCurFile].FilePath;

					headLength = byteFileHead.Length;
				}

				//读文件
				int n = myRequestState.fs.Read(myRequestState.buffer, headLength, BufferSize);

				//判断这次写入的大小（如果不是文件结尾，则是BufferSize=4096）
				myRequestState.ByteWriting = n + headLength;

				//如果这次读取是当前文件的结尾，那就读取最后一个字符，并关闭文件指针
				//然后，判断这个文件是不是list中文件尾巴的那个文件，如果是，多载入一个附件文件尾
				if (myRequestState.fs.Position >= myRequestState.fs.Length)
				{
					// With a 120-byte header and a 5000-byte file, the first call sends 120 + 4096
					// = 4216 bytes; the next reads 904 bytes, reaches the end, closes the file and
					// sends 904 + 2 = 906, plus the closing boundary if this is the last file. An
					// empty file reaches this branch on its first read and sends only its header
					// and CRLF.
					myRequestState.fs.Close();
					myRequestState.fs = null;

					//结尾补上10,13
					Buffer.BlockCopy(crlf, 0, myRequestState.buffer, myRequestState.ByteWriting, 2);
					myRequestState.ByteWriting += 2;

					//如果已经处理完所有文件，附加文件尾
					if (myRequestState.CurrentFileIndex == myRequestState.FileUpload.Count - 1)
					{
						string strPostTail = string.Format("--{0}--\r\n", post_boundary);
						byte[] byteTail = System.Text.Encoding.UTF8.GetBytes(strPostTail);
						Buffer.BlockCopy(byteTail, 0, myRequestState.buffer, myRequestState.ByteWriting, byteTail.Length);
						myRequestState.ByteWriting += byteTail.Length;
					}

					// Moving the index forward makes the next callback open the following file, or
					// take the else branch once every file is sent.
					myRequestState.CurrentFileIndex++;

				}

				//文件写入请求
				if(myRequestState.ByteWriting >0)
					myRequestState.dataStream.BeginWrite(myRequestState.buffer, 0, myRequestState.ByteWriting, new AsyncCallback(WriteCallBack), myRequestState);

				//发送传送文件事件
				e.State = WinHttpState.TransferingData;
			}
			else
			//如果传送完毕，发出post返回消息。
			{
				// The body is complete here, because byteTotal was counted from the same pieces
				// that were written.
				myRequestState.dataStream.Close();												//关闭上传流，以便建立会话

                myRequestState.request.BeginGetResponse(new AsyncCallback(PostResponseCallback), myRequestState);

				// Percent is forced to 100 because byteWritten does not yet include the last
				// chunk's bytes at this point.
				e.Percent = 100;
				e.State = WinHttpState.WaitingForResponse;
			}

			//若是内容尚未结束，则定义传送进度事件

			e.LocalFilePath = myRequestState.FilePath;

			//发出信息传输进度的事件
			uiContext.Post(new SendOrPostCallback(fireEvent),e);
            }
            catch(Exception ex)
            {
                // Failures in this chain are only logged: no message box and no further event, so
                // the caller's progress display stops where it was.
                CommonTools.LogDebugInfo("WriteCallBack" + "\r\n" + ex.Message + "\r\n" + ex.StackTrace);
            }
		}

		// 结束Http响应，并接受返回来的终止消息，以此来判断post请求是否正确。
		private  void PostResponseCallback(IAsyncResult asyncResult)
		{
			try
			{

				// Final link of the PostAsync chain; UserState and FilePath are copied into the
				// event so the handler can tell which upload finished.
				RequestState myRequestState = (RequestState)asyncResult.AsyncState;
				HttpWebRequest request = myRequestState.request;
				myRequestState.response = (HttpWebResponse)request.EndGetResponse(asyncResult);

				Stream s = myRequestState.response.GetResponseStream();
				byte[] byteResponse = new byte[BufferSize];
				int n = 0, r;
				while (n < BufferSize && (r = s.Read(byteResponse, n, BufferSize - n)) > 0)
					n += r;
				string sReturn = System.Text.Encoding.UTF8.GetString(byteResponse);
				s.Close();

				RenvoNoHttpEventArgs e = new RenvoNoHttpEventArgs();
				e.UserState = myRequestState.UserState;
				e.Percent = 100;
				e.State = WinHttpState.Complete;
				e.ServerResponse = sReturn;
				e.LocalFilePath = myRequestState.FilePath;
				// Posted through uiContext, so the Complete handler runs on the thread that built
				// this instance, unlike the Simple variant.
				uiContext.Post(new SendOrPostCallback(fireEvent), e);

			}
			catch(WebException webex)
			{
				HttpWebResponse response = (HttpWebResponse)webex.Response;
				// A 500 reply gets a note that the file may exceed the size limit; every web
				// failure is also written to the debug log.
				if (response != null && response.StatusCode == HttpStatusCode.InternalServerError)
					MessageBox.Show(webex.Message + "\n\n**可能是文件大小超出限制**", "错误", MessageBoxButtons.OK,MessageBoxIcon.Error);
				else
					MessageBox.Show(webex.Message + " " + webex.Status, "错误", MessageBoxButtons.OK,MessageBoxIcon.Error);
                CommonTools.LogDebugInfo(webex.Message + " " + webex.Status + "\n\n" + webex.StackTrace);
			}
		}


		/// <summary> 
		/// 异步HTTP请求
		/// 向Get取别的网站上的文件(本地文件，远程文件都可以)
		/// </summary>
		/// <param name="sUrl">服务器url</param>
		/// <param name="sLocal">本地文件路径（完整）</param>
		/// <returns>成功返回空字符串；失败返回'FAIL'</returns>
		public string DownloadFileAsync(string sUrl, string sLocal, string sUserName, string sPassword, ProgressBar progressBar, Label label)
		{
			// Starts an asynchronous download to sLocal and returns "" at once, or "FAIL" if setup
			// throws. ResponseCallback and then ReadCallBack write the file and raise
			// TransferingData and Complete events.
			string sReturn = "";
			HttpWebRequest httpWRequest=null;

			try
			{
				// Unlike the blocking downloads, there is no NTLM/empty-password check and
				// redirects are left to the framework.
				httpWRequest=(HttpWebRequest)WebRequest.Create(sUrl);
				//设置验证方式，优先建议使用header方式
				if (sUserName != "" && sPassword != "")
					httpWRequest.Headers.Add("Authorization", "Basic " +
						Convert.ToBase64String(Encoding.ASCII.GetBytes(sUserName + ":" + sPassword)));
				else
				{
					//使用cookie方式进行记录
					httpWRequest.CookieContainer = this.cookieContainer;
					httpWRequest.Credentials = CredentialCache.DefaultCredentials;
				}
				httpWRequest.Method = "GET";
				httpWRequest.AllowAutoRedirect = true;
				httpWRequest.KeepAlive = false;

				//构造异步发送的状态对象
				downloadState=new RequestState();
				// downloadState is replaced here, so CancelDownload from now on aborts this
				// request.
				downloadState.FilePath = sLocal;
				downloadState.request = httpWRequest;
				downloadState.progressBar=progressBar;

				httpWRequest.BeginGetResponse(new AsyncCallback(ResponseCallback), downloadState);
			}
			catch(Exception e)
			{
				MessageBox.Show(e.Message + "\n\n请检查网络是否连通（即能不能上网），或者查看系统设置的服务器地址是否正确。", "小秘书", MessageBoxButtons.OK, MessageBoxIcon.Error);
				sReturn = "FAIL";
			}
			return sReturn;

		}

		/// <summary>
		/// Starts an asynchronous GET that sends AuthCookie and hands the whole body, decoded as
		/// UTF-8, to callback. Returns "" when started or "FAIL" if setup throws; the callback runs
		/// on an I/O thread.
		/// </summary>
		public string GetAsString(string sUrl,HttpCompleteDelegate callback)
		{
			string sReturn = "";
			HttpWebRequest httpWRequest=null;

			try
			{
				httpWRequest=(HttpWebRequest)WebRequest.Create(sUrl);
				httpWRequest.Headers["Cookie"] = this.AuthCookie;
				httpWRequest.Method = "GET";
				httpWRequest.AllowAutoRedirect = true;
				httpWRequest.KeepAlive = false;

				//构造异步发送的状态对象
				downloadState=new RequestState();
				downloadState.request = httpWRequest;
				// The callback travels with the state so a 302 handled in ReadResponseCallback can
				// restart GetAsString with it.
				downloadState.callback = callback;

				httpWRequest.BeginGetResponse(new AsyncCallback(ReadResponseCallback), downloadState);
			}
			catch(Exception e)
			{
				MessageBox.Show(e.Message + "\n\n请检查网络是否连通（即能不能上网），或者查看系统设置的服务器地址是否正确。", "小秘书", MessageBoxButtons.OK, MessageBoxIcon.Error);
				sReturn = "FAIL";
			}
			return sReturn;
		}

		private void ReadResponseCallback(IAsyncResult asyncResult)
		{
			try
			{
				int iRead = 0;
				string sRedirect = "";

				// Chooses by status: 200 reads the body, 302 restarts from Location, anything else
				// shows the status name.
				RequestState myRequestState = (RequestState)asyncResult.AsyncState;
				HttpWebRequest request = myRequestState.request;
				myRequestState.response = (HttpWebResponse)request.EndGetResponse(asyncResult);

				switch (myRequestState.response.StatusCode)
				{
					case HttpStatusCode.OK:

						// ContentLength is -1 when the length is unknown, and that case, like an
						// empty body, only shows the "empty" message; callback is not called.
						if (myRequestState.response.ContentLength > 0)
						{
							// The buffer is sized to the announced length, so reads beyond it are
							// not requested; byteRead still starts at 0 for this new state.
							myRequestState.stringBuf = new byte[myRequestState.response.ContentLength];

							//前提是目标文件有长度。有些是根据提交的参数动态输出的，就只能去读，不能BeginRead方式读有长度的流。
							iRead = myRequestState.response.ContentLength > BufferSize ? BufferSize : (int)myRequestState.response.ContentLength;

							Stream s = myRequestState.response.GetResponseStream();
							myRequestState.dataStream = s;
							s.BeginRead(myRequestState.stringBuf, myRequestState.byteRead, iRead, new AsyncCallback(ReadStringCallBack), myRequestState);

						}

						else
							MessageBox.Show("提示：要下载的内容为空。", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
						break;

					//转向消息的话，再次请求URI
					case HttpStatusCode.Found:
						// AllowAutoRedirect is on, so the framework follows most redirects itself
						// before this point; this branch re-requests Location for a 302 that still
						// arrives, and replaces downloadState.
						sRedirect = myRequestState.response.Headers["Location"];
						myRequestState.response.Close();
						GetAsString(sRedirect, myRequestState.callback);
						break;
					default:
						MessageBox.Show(myRequestState.response.StatusCode.ToString(), "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
						break;
				}

			}
			catch(WebException webex)
			{
				// Error statuses arrive as WebException; a 404 shows the URI that was requested,
				// anything else the message, status and stack trace.
				if (webex.Response != null)
				{
					HttpWebResponse webresp = (HttpWebResponse)webex.Response;
					if (webresp.StatusCode == HttpStatusCode.NotFound)
						MessageBox.Show("请求的网址：\n" + webresp.ResponseUri.ToString() + "\n\n不存在", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
					else
						MessageBox.Show(webex.Message + " " + webex.Status + "\n\n" + webex.StackTrace, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				else
					MessageBox.Show(webex.Message + " " + webex.Status + "\n\n" + webex.StackTrace, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);

			}
		}

		private void ReadStringCallBack(IAsyncResult asyncResult)
		{
			RequestState myRequestState = (RequestState)asyncResult.AsyncState;

			try
			{
				int iGetfileSize=0;
				Stream responseStream = myRequestState.dataStream;
				int iread = responseStream.EndRead(asyncResult);
				// byteRead is both the running total and the offset of the next read into
				// stringBuf.
				myRequestState.byteRead+=iread;

				if (iread > 0)
				{
					// Each further read asks for the remaining bytes, capped at BufferSize. For 10000
					// total after 4096 read it asks for 4096, then 1808. The last request may ask
					// for 0, which ends the loop.
					iGetfileSize = (int)myRequestState.response.ContentLength - myRequestState.byteRead;
					iGetfileSize = iGetfileSize > BufferSize ? BufferSize : iGetfileSize;

					responseStream.BeginRead(myRequestState.stringBuf, myRequestState.byteRead, iGetfileSize, new AsyncCallback(ReadStringCallBack), myRequestState); 
				}
				else
				{
					// A read of 0 bytes marks the end, so the streams are closed before the
					// callback receives the whole buffer.
					responseStream.Close();
					myRequestState.response.Close();
					myRequestState.callback(Encoding.UTF8.GetString(myRequestState.stringBuf));
				}
			}
			catch(WebException webex)
			{
				MessageBox.Show(webex.Message + " " + webex.Status + "\n\n" + webex.StackTrace, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}


		/// <summary>
		/// Aborting makes the pending End call in the running chain throw a WebException, which
		/// those callbacks show in a message box.
		/// </summary>
		public void CancelDownload()
		{
			if (downloadState != null)
			{
				if (downloadState.request!=null)
					downloadState.request.Abort();
			}
		}

		/// <summary>
		/// Has the WaitOrTimerCallback shape used by ThreadPool.RegisterWaitForSingleObject; the
		/// request is aborted only on timeout, and a non-request state is ignored.
		/// </summary>
		private static void TimeoutCallback2(object state, bool timedOut)
		{
			if (timedOut) 
			{
				HttpWebRequest request = state as HttpWebRequest;
				if (request != null) 
				{
					request.Abort();
				}
			}
		}
		
		private  void ResponseCallback(IAsyncResult asyncResult)
		{
			try
			{


				// Second link of the DownloadFileAsync chain: gets the response and starts the
				// first 4096-byte read into the state's buffer.
				RequestState myRequestState = (RequestState)asyncResult.AsyncState;
				HttpWebRequest request = myRequestState.request;
				myRequestState.response = (HttpWebResponse)request.EndGetResponse(asyncResult);

				Stream s = myRequestState.response.GetResponseStream();
				myRequestState.dataStream = s;
				//从remote服务器每次接受4096字节大小的数据
				s.BeginRead(myRequestState.buffer, 0, BufferSize, new AsyncCallback(ReadCallBack), myRequestState);
			}
			catch(WebException webex)
			{
				MessageBox.Show(webex.Message + " " + webex.Status + "\n\n" + webex.StackTrace, "错误", MessageBoxButtons.OK,MessageBoxIcon.Error);
			}
		}

		private  void ReadCallBack(IAsyncResult asyncResult)
		{
			RequestState myRequestState = (RequestState)asyncResult.AsyncState;

			try
			{

				Stream responseStream = myRequestState.dataStream;
				int iread = responseStream.EndRead(asyncResult);
				// byteRead counts bytes received so far and is used only for the percentage; every
				// read starts at offset 0 of the buffer.
				myRequestState.byteRead+=iread;

				//如果没有接收完，继续接受
				if (iread > 0)
				{

					// The local file is created on the first non-empty chunk, so an empty body
					// leaves any existing file untouched while Complete is still raised.
					if (myRequestState.fs == null)
					{
						myRequestState.fs = new FileStream(myRequestState.FilePath, FileMode.Create, FileAccess.Write);
					}

					myRequestState.fs.Write(myRequestState.buffer,0,iread);
					// Integer division on long values before conversion: 6000 of 10000 bytes gives
					// 60.
					double rate = 100L * myRequestState.byteRead/myRequestState.response.ContentLength;


					RenvoNoHttpEventArgs e = new RenvoNoHttpEventArgs();
					e.Percent = (int)rate;
					e.State = WinHttpState.TransferingData;
					// Raised directly on the I/O thread for each chunk, before the next read is
					// started.
					OnHttpStateChange(this,e);

					responseStream.BeginRead(myRequestState.buffer, 0, BufferSize, new AsyncCallback(ReadCallBack), myRequestState);
				}
					//结束读取（读完拉整），返回完成事件
				else
				{
					if (myRequestState.fs != null)
						myRequestState.fs.Close();
					responseStream.Close();
					myRequestState.response.Close();
					

					RenvoNoHttpEventArgs e = new RenvoNoHttpEventArgs();
					e.Percent = 100;
					e.State = WinHttpState.Complete;
					e.LocalFilePath = myRequestState.FilePath;
					// LocalFilePath tells the handler where the finished file is.
					OnHttpStateChange(this,e);
				}
			}
			catch(WebException webex)
			{
				// The partial file is closed so it is not left locked, but it is not deleted.
				if (myRequestState.fs != null)
				{
					myRequestState.fs.Close();
					myRequestState.fs = null;
				}
				MessageBox.Show(webex.Message + " " + webex.Status + "\n\n" + webex.StackTrace, "错误", MessageBoxButtons.OK,MessageBoxIcon.Error);
			}
		}


		/// <summary>
		/// 超时回调函数，控制WebRequest的超时时间
		/// </summary>
		/// <param name="state"></param>
		/// <param name="timeout"></param>
		public static void TimeoutCallback(object state, bool timeout)
		{
			// Also shaped for RegisterWaitForSingleObject: a timeout aborts the request and sets
			// IsTimeout; a signal instead unregisters the wait handle and clears it from the
			// state.
			RequestState reqstate = (RequestState)state;
			if (timeout)
			{
				// Abort the request.
				if (reqstate != null)
				{
					reqstate.request.Abort();
					reqstate.IsTimeout = true;
				}
			}
			else
			{
				if (reqstate.waitHandle != null)
				{
					reqstate.waitHandle.Unregister(null);
					reqstate.waitHandle = null;
				}
			}
		}

		//读取响应内容的回调函数
		private static void GetResponseCallback(IAsyncResult asyncResult)
		{
			// Reads the whole response as UTF-8 into state.sResult, or "FAIL" after showing the
			// error, then signals allDone so a thread blocked on it can read the result.
			Stream stream = null;
			StreamReader reader = null;
			RequestState state = (RequestState)asyncResult.AsyncState;
			try
			{

				HttpWebResponse response = (HttpWebResponse)state.request.EndGetResponse(asyncResult);
				stream = response.GetResponseStream();
				reader = new StreamReader(stream, Encoding.UTF8);
				string result = reader.ReadToEnd();
				reader.Close();
				stream.Close();
				response.Close();
				state.sResult = result;
			}
			catch(Exception err)
			{
				MessageBox.Show(err.Message);
				state.sResult = "FAIL";
			}
			finally
			{
				// Close on an already closed stream or reader does nothing, so this finally is
				// harmless after the normal path.
				if (stream != null)
					stream.Close();
				if (reader != null)
					reader.Close();
			}


			//调用wait事件的set方法，通知等待的线程
			allDone.Set();
		}


		/// <summary>
		/// 使用HttpWebRequest方式向服务器发送Post数据（包括附件文件）
		/// </summary>
		/// <param name="sUrl">服务器url</param>
		public string HTTPPost2(string sUrl, string[] aFieldName, string[] aFieldValue, string[] aFileList, string sBodyFieldName, ProgressBar progressBar, Label label, string sUserName, string sPassword)
		{
			// Blocking multipart upload with progress. It returns up to 4096 bytes of the reply,
			// "FAIL" when an attachment is missing, "USER_CANCELED" after Cancel, or an
			// exception's message text on any other failure.
			string sReturn = "";
			int numBytesRead;
			int iBufferSize=BufferSize;  //buffer数组大小
			int iTransedSize=0;  //累计传送大小
			System.IO.FileInfo f;
			System.IO.FileStream fs=null;
			System.IO.Stream requestStream=null;
			System.Net.HttpWebResponse httpWResponse;
			System.Net.HttpWebRequest httpWRequest=null;

			byte[] crlf = new byte[2];
			crlf[0] = 13;
			crlf[1] = 10;

			byte[] encodeFormDataByte;					//
			byte[] bytePostHead;
			byte[] readBuffer = new byte[iBufferSize];
			long totalSize=0,sentSize=0;		//总长度、已传送长度
			int iProgress;								//传送百分比
			// Fixed boundary; the ContentType set below spells it out again and must stay
			// identical.
			string sDataBoundary = "renvono_fengexian";
			string strPostTail = string.Format(
				"--{0}--\r\n", sDataBoundary);

			string sFileHead = "";
			m_cancel = false;

			string formdataTemplate = "--{0}\r\n";
			formdataTemplate += "Content-Disposition: form-data; name=\"{1}\"\r\n";
			formdataTemplate += "\r\n";
			formdataTemplate += "{2}\r\n";

			//测试上传文件是否全都可以访问到
			if (aFileList != null)
				for (int i = 0; i < aFileList.Length; i++)
				{
					// Every attachment is checked before anything is sent, so one missing file
					// stops the whole upload.
					if (!System.IO.File.Exists(aFileList[i]))
					{
						MessageBox.Show("无法访问要上传的附件： " + aFileList[i] + " ，操作取消。");
						return "FAIL";
					}
				}


			StringBuilder formItem = new System.Text.StringBuilder();
			// aFieldValue is indexed in step with aFieldName, so it needs at least as many
			// entries.
			for (int i = 0; i < aFieldName.Length; i++)
			{
				formItem.Append(string.Format(formdataTemplate, sDataBoundary, aFieldName[i], aFieldValue[i]));
			}

			encodeFormDataByte = Encoding.UTF8.GetBytes(formItem.ToString());
			totalSize = encodeFormDataByte.Length;

			//
			if(aFileList != null)
				for (int i = 0; i < aFileList.Length; i++)
				{
					f = new System.IO.FileInfo(aFileList[i]);
					sFileHead = string.Format(
						"--{0}\r\n" +
						"Content-Disposition: form-data; name=\"{1}\" filename=\"{2}\"\r\n" +
						"Content-Type: text/plain\r\n\r\n",
						sDataBoundary,
						sBodyFieldName, //content
						aFileList[i]);

					// Each file adds header bytes + file length + 2 for its trailing CRLF, the
					// same pieces the send loop writes.
					totalSize += Encoding.UTF8.GetBytes(sFileHead).Length + f.Length + 2;
				}


			// strPostTail holds only ASCII characters, so its character count equals the bytes
			// written later: 23 for this boundary.
			totalSize += strPostTail.Length;

			try
			{
				//获取总数据大小的近似mb，通过时间和这个信息反馈给用户
				string sTotalSize = "";
				// Above 1 MiB the total is shown divided by 1024 with two decimals and "(KB)"
				// (2,097,152 becomes "2048.00(KB)"); otherwise it is the raw byte count.
				sTotalSize = totalSize > 1024*1024 ? string.Format("{0:F}", totalSize / 1024f) + "(KB)" : totalSize.ToString();


				httpWRequest=(HttpWebRequest)WebRequest.Create(sUrl);

				if(sUserName!="" && sPassword!="")
					httpWRequest.Headers.Add("Authorization", "Basic " +
						Convert.ToBase64String(Encoding.ASCII.GetBytes(sUserName + ":" + sPassword)));
				httpWRequest.Credentials = CredentialCache.DefaultCredentials;

				httpWRequest.Method = "POST";
				httpWRequest.ContentType = "multipart/form-data; boundary=renvono_fengexian";
				httpWRequest.Accept = "*/*";
				httpWRequest.AllowWriteStreamBuffering = true;
				// ContentLength is fixed to the precount, so the loops below must write exactly
				// totalSize bytes.
				httpWRequest.ContentLength = totalSize;

				// GetRequestStream blocks, and so do all the writes that follow, on the calling UI
				// thread.
				requestStream = httpWRequest.GetRequestStream();
				//第一次参数的编码
				requestStream.Write(encodeFormDataByte, 0, encodeFormDataByte.Length);
				sentSize=encodeFormDataByte.Length;

				iProgress = (int) (100 * sentSize / totalSize);
				if (progressBar != null)
					progressBar.Value = iProgress;

				//继续写附件的内容，文件传送

				if (aFileList != null)
				{
					for (int i = 0; i < aFileList.Length; i++)
					{
						sFileHead = string.Format(
							"--{0}\r\n" +
							"Content-Disposition: form-data; name=\"{1}\" filename=\"{2}\"\r\n" +
							"Content-Type: text/plain\r\n\r\n",
							sDataBoundary,
							sBodyFieldName,
							aFileList[i]);

						//写fileHead内容到requestStream里面
						bytePostHead = Encoding.UTF8.GetBytes(sFileHead);
						requestStream.Write(bytePostHead, 0, bytePostHead.Length);
						sentSize+= bytePostHead.Length;

						// FileShare.Read lets other programs keep reading the attachment while it
						// is being sent.
						fs = new System.IO.FileStream(aFileList[i], System.IO.FileMode.Open , System.IO.FileAccess.Read , System.IO.FileShare.Read);
						numBytesRead = fs.Read(readBuffer, 0, iBufferSize);
						while (numBytesRead > 0)
						{
							requestStream.Write(readBuffer, 0, numBytesRead);
							sentSize+= numBytesRead;
							iTransedSize+=numBytesRead;											//传送大小
							// sentSize includes headers and form data, so 20,000 of 100,000 bytes
							// shows 20 regardless of which part is being sent.
							iProgress = (int) (100 * sentSize / totalSize);			//计算传送百分比

							if (progressBar != null)
								progressBar.Value = iProgress;									//更新当前传送进度

							if (label != null)
								label.Text = "传输进度：" + (sentSize / 1024).ToString() + "/" + sTotalSize;

							// DoEvents lets the progress bar and label repaint during this
							// blocking upload. It also lets other UI events, including a second
							// upload or the cancel button, run in the middle of it.
							Application.DoEvents();
							if (m_cancel)
							{
								httpWRequest.Abort();
								// The return passes through finally, which closes the open
								// attachment.
								return "USER_CANCELED";
							}

							numBytesRead = fs.Read(readBuffer, 0, iBufferSize);
						}

						fs.Close();
						// Ends this file's part; counted as the +2 in the precount.
						requestStream.Write(crlf, 0, 2);
						sentSize+= 2;
					} //for (int i = 0; i < aFileList.Length; i++)

				}// if (aFileList != null)

				//写end的内容到requestStream里面
				encodeFormDataByte = Encoding.ASCII.GetBytes(strPostTail);
				requestStream.Write(encodeFormDataByte, 0, encodeFormDataByte.Length);
				sentSize+= encodeFormDataByte.Length;
				requestStream.Close();

				//
				//开始传输数据获取返回值
				//

				httpWResponse = (HttpWebResponse)httpWRequest.GetResponse();

				// requestStream is reused to hold the response stream.
				requestStream=httpWResponse.GetResponseStream();
				numBytesRead = 0;
				int n;
				// The reply is read until it ends or fills the 4096-byte buffer; only that is returned.
				while (numBytesRead < iBufferSize && (n = requestStream.Read(readBuffer, numBytesRead, iBufferSize - numBytesRead)) > 0)
					numBytesRead += n;
				// Decodes only the bytes actually read, so no trailing zero characters reach the
				// result.
				sReturn = System.Text.Encoding.UTF8.GetString(readBuffer,0,numBytesRead);

				httpWResponse.Close();
                
			}
			catch (System.Exception ex)
			{
				// The exception text is returned in place of a reply, so callers see it where they
				// would expect server output.
				sReturn= ex.Message;
				// Abort releases the request stream and any response, so the connection is not held.
				if (httpWRequest != null)
					httpWRequest.Abort();
			}
			finally
			{
				//流关闭
				if (fs != null)
					fs.Close();
			}
			return sReturn;
		}

		/// <summary> 
		/// HttpGet
		/// 使用同步方式向服务器发送Get请求，遇到跳转时自动请求新的网址
		/// </summary>
		/// <param name="sUrl">服务器url</param>
		/// <returns>成功返回内容字符串；失败返回"FAIL"</returns>
		public string HTTPGet(string sUrl, string sUserName, string sPassword)
		{
			// Host part for the password message: lower-cased, the scheme prefix removed, then cut
			// at the first '/', so a port number stays in it.
			string sServerHost = sUrl.ToLower().Replace("http://", "").Replace("https://", "");
			int iSlash = sServerHost.IndexOf('/');
			if (iSlash != -1)
				sServerHost = sServerHost.Substring(0, iSlash);

			string sReturn = "";
			System.IO.Stream dataStream = null;
			HttpWebRequest httpWRequest = null;
			HttpWebResponse httpWResponse = null;
			int iBufferSize = BufferSize;
			byte[] readBuffer = new byte[iBufferSize];

			string strUrl = sUrl;
			// Same manual 302 loop as the download methods; any other status breaks out after one
			// pass.
			while (true)
			{
				try
				{
					httpWRequest = (HttpWebRequest)WebRequest.Create(strUrl);
					httpWRequest.Timeout = 30000;
					httpWRequest.AllowAutoRedirect = false;

					if (sUserName != "" && sPassword != "")
						httpWRequest.Headers.Add("Authorization", "Basic " +
							Convert.ToBase64String(Encoding.ASCII.GetBytes(sUserName + ":" + sPassword)));
					httpWRequest.Credentials = CredentialCache.DefaultCredentials;

					httpWRequest.Method = "GET";//默认为这个值
					// DoEvents keeps the window responsive just before the blocking call; it also
					// lets other UI handlers run at this point.
					Application.DoEvents();
					httpWResponse = (HttpWebResponse)httpWRequest.GetResponse();
					if (httpWResponse.StatusCode == HttpStatusCode.Found)
					{
						strUrl = httpWResponse.Headers["Location"];
						httpWResponse.Close();
						Application.DoEvents();
						continue;
					}
					else
					{
						dataStream = httpWResponse.GetResponseStream();
						StreamReader reader = new StreamReader(dataStream, Encoding.UTF8);
						sReturn = reader.ReadToEnd();
						reader.Close();
						httpWResponse.Close();

						//如果文件不能访问
						Regex logon = new Regex(@"names\.nsf\?login", RegexOptions.IgnoreCase);
						// The permission marker is tested before the password checks, so a body
						// containing both gives the permission message.
						if (sReturn.IndexOf("_%NOTAUTHORIZE%_") != -1)
						{
							msgbox("错误：权限不够。请确认您设置的用户名是否正确，并且您有相应的权限查看相关文件。\n\n如果都正确，那有可能是文件的权限已经改变了。", "");
							return "FAIL";
						}

						// A names.nsf?login link in the body, the password marker, or the expired
						// marker all count as a failed login.
						if (logon.Match(sReturn).Success ||
							sReturn.IndexOf("_%INCORRECTPASSWORD%_") != -1 ||
							sReturn.IndexOf("_%EXPIRED%_") != -1
							)
						{
							msgbox("错误：密码不正确。用户名为“" + sUserName + "”，访问的服务器为：" + sServerHost + "\n\n请尝试重新输入密码。","");
							return "FAIL";
						}

					}
				}//try
				catch (WebException exception)
				{
					// Messages are chosen from the HTTP status when the server answered, otherwise
					// from the transport status.
					if (exception.Response != null)
					{
						HttpWebResponse webresp = (HttpWebResponse)exception.Response;
						if (webresp.StatusCode == HttpStatusCode.NotFound)
							msgbox("错误：指定的内容或文件不存在，可能是网址输入有误，请确认。\n\n请求的网址为：" + webresp.ResponseUri.ToString(),"");
						else if (webresp.StatusCode == HttpStatusCode.RequestTimeout)
							msgbox(HttpError_Timeout, "");
						else if (webresp.StatusCode == HttpStatusCode.InternalServerError)
							msgbox(HttpError_ServerError, "");
						else
							msgbox(exception.Message + "\n\n" + NetworkError, "");

					}
					else
					{
						if (exception.Status == WebExceptionStatus.NameResolutionFailure ||
							exception.Status == WebExceptionStatus.ConnectFailure )
							msgbox(exception.Message + HttpError_ConnectFail_Suggestion, "");
						else
							msgbox(exception.Message + "\n\n" +NetworkError,"");
					}
					sReturn = "FAIL";
				}
				catch
				{
					// Non-web failures return "FAIL" without any message.
					sReturn = "FAIL";
				}
				// Only the 302 branch skips this break; every other path leaves the loop after one
				// request.
				break;
			}//while(true)
			return sReturn;
		}

		/// <summary>
		/// 使用HttpWebRequest方式post数据(将字符串型post发送到服务器)
		/// </summary>
		/// <param name="sUrl">服务器url</param>
		/// <param name="sContent">文本内容（body字段内可直接显示）</param>
		/// <returns>成功返回服务器返回的内容；失败返回"FAIL"</returns>
		public  string HTTPPost(string sUrl, string sContent, string sUserName, string sPassword)
		{
			// Blocking form POST of sContent without redirect handling of its own. It returns the
			// reply body, or "FAIL" after showing a message for a refusal marker or any error.
			string sReturn="";
			System.IO.Stream dataStream=null;
			HttpWebRequest httpWRequest=null;
			HttpWebResponse httpWResponse=null;
			int iBufferSize=BufferSize;
			byte[] readBuffer=new byte[iBufferSize];

			string strUrl = sUrl;//保护性复制，因为Url可能被Redirect所修改
			//
			//抓取由HTTP URI指定的Internet资源
			//
			try
			{
				httpWRequest=(HttpWebRequest)WebRequest.Create(strUrl);
				// As in HTTPPostAsyncSimple, cookies and default credentials are used only when no
				// user name and password are supplied.
				if (sUserName != "" && sPassword != "")
					httpWRequest.Headers.Add("Authorization", "Basic " +
						Convert.ToBase64String(Encoding.ASCII.GetBytes(sUserName + ":" + sPassword)));
				else
				{
					//此处可以向服务段提交验证数据，否则需要使用Web方式进行提交
					//因原Lotus服务器无法接受cookie，故只能使用web提交的cookie方式进行服务器验证
					httpWRequest.Credentials = CredentialCache.DefaultCredentials;
					httpWRequest.CookieContainer = this.cookieContainer;
				}

				httpWRequest.Method = "POST";
				httpWRequest.AllowWriteStreamBuffering = true;

				byte[] postData= Encoding.UTF8.GetBytes(sContent);

				httpWRequest.ContentType = "application/x-www-form-urlencoded";
				// ContentLength uses the UTF-8 byte count computed just above.
				httpWRequest.ContentLength = postData.Length;

				Stream requestStream = httpWRequest.GetRequestStream();
				requestStream.Write(postData, 0, postData.Length);
				requestStream.Close();

				//取回Response的流
				Application.DoEvents();					//防止stream互相影响
				httpWResponse = (HttpWebResponse)httpWRequest.GetResponse();
				dataStream=httpWResponse.GetResponseStream();
				StreamReader reader = new StreamReader(dataStream, Encoding.UTF8);
				sReturn = reader.ReadToEnd();
				reader.Close();
				httpWResponse.Close();

				// Checked after the full body is read, so a marker anywhere in the reply triggers
				// the message.
				if (sReturn.IndexOf("_%INCORRECTPASSWORD%_") != -1)
				{
					msgbox("错误：密码不正确。\n\n请确认您的登录密码最近是否修改过？\n\n如果是，请选择菜单里面的“设置密码”功能重新设置您的密码，然后按刷新按钮重试。", "");
					sReturn = "FAIL";
				}
				else if (sReturn.IndexOf("_%NOTAUTHORIZE%_") != -1)
				{
					msgbox("错误：权限不够。请确认您设置的用户名是否正确并且拥有相应的权限。如果都正确，那就可能是文件的权限已经改变了（例如被收回等等）。", "");
					sReturn = "FAIL";
				}
			}
			catch(WebException exception)
			{
				if (exception.Response != null)
				{
					HttpWebResponse webresp = (HttpWebResponse)exception.Response;
					if (webresp.StatusCode == HttpStatusCode.NotFound)
						msgbox("错误：指定的内容或文件不存在，可能是网址输入有误，请确认。\n\n程序请求的网址为：\n" + webresp.ResponseUri.ToString(), "");
					else if (webresp.StatusCode == HttpStatusCode.RequestTimeout)
						msgbox(HttpError_Timeout, "");
					else
						msgbox(exception.Message +  "\n\n" + NetworkError, "");
				}
				else
				{
					if (exception.Status == WebExceptionStatus.NameResolutionFailure ||
						exception.Status == WebExceptionStatus.ConnectFailure)
						msgbox(exception.Message + HttpError_ConnectFail_Suggestion,"");
					else
						msgbox(exception.Message + "\n\n" + NetworkError,"");
				}
				sReturn="FAIL";

			}
			catch (Exception exception)
			{
				// Non-web failures, for example in encoding or stream handling, show their message
				// with a network hint.
				MessageBox.Show(exception.Message + "\n请检查网络是否连通（即能不能上网），或者查看系统设置的服务器地址是否正确。" , "小秘书", MessageBoxButtons.OK, MessageBoxIcon.Error);
				sReturn="FAIL";
			}
			return sReturn;
		}


		/// <summary>
		/// Writes the same multipart layout as PostAsync, with the per-instance boundary, into
		/// temppost.dat beside the assembly. It returns true only when the whole body was written.
		/// </summary>
		public bool WriteTempPostData(string[] aFieldName, string[] aFieldValue, string[] aFileList,string sBodyFieldName)
		{
			//临时存放附件数据
			int iRead=0;
			int numBytesRead = 0;      
			int iBufferSize=BufferSize;		//传送字节大小
			bool fSuccess = true;

			byte[] readBuffer = new byte[iBufferSize];
			string filePath = sMainPath + "\\temppost.dat";

			// FileMode.Create truncates temppost.dat at once, before any input is checked.
			System.IO.FileStream fsOut = new System.IO.FileStream(filePath, System.IO.FileMode.Create, System.IO.FileAccess.Write);
			System.IO.FileStream fs;

			byte[] crlf = new byte[2];
			crlf[0] = 13;
			crlf[1] = 10;

			string sFileHead = "";
			string strPostTail = string.Format(
				"--{0}--\r\n", post_boundary);

			string formdataTemplate = "--{0}\r\n";
			formdataTemplate += "Content-Disposition: form-data; name=\"{1}\"\r\n";
			formdataTemplate += "\r\n";
			formdataTemplate += "{2}\r\n";

			System.Text.StringBuilder formItem = new System.Text.StringBuilder();
			//测试文件是否全都可以访问到
			if (aFileList != null)
				for (int i = 0; i < aFileList.Length; i++)
				{
					// All files are checked first, so a missing file returns false before
					// temppost.dat is written. The output file has already been created and
					// emptied by then, so it is closed here.
					if (!System.IO.File.Exists(aFileList[i]))
					{
						this.msgbox("无法访问要上传的附件： " + aFileList[i] + " ，操作取消。", "");
						fsOut.Close();
						return false;
					}
				}

			try
			{
				byte[] encodeFormDataByte=null;

				//写入BodyField内容
				if (aFieldName != null && aFieldValue != null)
				{
					// Fields are written only when both arrays are non-null, and aFieldValue is
					// indexed in step with aFieldName.
					for (int i = 0; i < aFieldName.Length; i++)
					{
						formItem.Append(string.Format(formdataTemplate, post_boundary, aFieldName[i], aFieldValue[i]));
					}

					encodeFormDataByte = Encoding.UTF8.GetBytes(formItem.ToString());
					fsOut.Write(encodeFormDataByte, 0, encodeFormDataByte.Length);
				}

				//写入附件内容
				if(aFileList != null)
				{
					// Every file becomes a part named sBodyFieldName, with its full path as
					// filename, followed by its bytes and a CRLF.
					for (int i = 0; i < aFileList.Length; i++)
					{
						sFileHead = string.Format(
							"--{0}\r\n" +
							"Content-Disposition: form-data; name=\"{1}\" filename=\"{2}\"\r\n" +
							"Content-Type: text/plain\r\n\r\n",
							post_boundary,
							sBodyFieldName,
							aFileList[i]);

						encodeFormDataByte = Encoding.UTF8.GetBytes(sFileHead);
						fsOut.Write(encodeFormDataByte, 0, encodeFormDataByte.Length);

						//读内容
						fs = new System.IO.FileStream(aFileList[i], System.IO.FileMode.Open , System.IO.FileAccess.Read , System.IO.FileShare.None );
						// The source was opened with FileShare.None, so a file already held open
						// elsewhere throws an IOException, which reaches the general catch and its
						// hint about open files.
						iRead = fs.Read(readBuffer, 0, iBufferSize);
						while (iRead > 0)
						{
							fsOut.Write(readBuffer, 0, iRead);
							iRead = fs.Read(readBuffer, 0, iBufferSize);
						}

						//写入完成标记
						fs.Close();
						fsOut.Write(crlf, 0, crlf.Length);
					}
				}

				//封本文件标记
				encodeFormDataByte = Encoding.UTF8.GetBytes(strPostTail);
				// The closing boundary is written even when there are no files, unlike the count
				// in PostAsync.
				fsOut.Write(encodeFormDataByte, 0, encodeFormDataByte.Length);

				// Returning from inside try still runs finally, which closes fsOut.
				return true;
			}
			catch(System.UnauthorizedAccessException uaex)
			{
				string sErrorMessage = uaex.Message;

				msgbox(sErrorMessage + "\n\n您没有权限去读取这个文件，请检查一下这个文件是否正在由另外一个程序打开，或者它是否系统受限文件。", "");
				fSuccess = false;
			}
			catch(Exception ex)
			{
				msgbox(ex.Message + "\n\n※提示※\n请检查一下您选择的附件中，是否有文件正在打开，如果是，请先关闭它们再操作。", "");
				fSuccess = false;
			}
			finally
			{
				//流关闭
				fsOut.Close();
			}
			return fSuccess;
		}



		/// <summary>
		/// 从URI获取Cookie信息
		/// </summary>
		/// <param name="sUrl">网址</param>
		/// <param name="sPostData">登录表单（UserName=..&amp;Password=..，已URL编码），以POST提交，不放在网址里</param>
		/// <returns></returns>
		public string GetLoginCookie(string sUrl, string sPostData = null)
		{
			// Fetches sUrl and returns the first cookie as name=value, or "" after showing an
			// error. A POST is used only when sPostData is given.
			System.Net.HttpWebRequest webRequestGetCookie=null;
			System.Net.HttpWebResponse httpWResponseTicket=null;
			System.IO.Stream dataStream = null;

			try
			{
				string strCook = "";
				webRequestGetCookie = (HttpWebRequest)WebRequest.Create(sUrl);
				webRequestGetCookie.Method = "GET";
				// A new container per call makes the framework accept cookies on this request, but
				// only the raw Set-Cookie header text is returned.
				webRequestGetCookie.CookieContainer = new CookieContainer();
				if (sPostData != null)
				{
					byte[] postData = Encoding.UTF8.GetBytes(sPostData);
					webRequestGetCookie.Method = "POST";
					webRequestGetCookie.ContentType = "application/x-www-form-urlencoded";
					webRequestGetCookie.ContentLength = postData.Length;
					dataStream = webRequestGetCookie.GetRequestStream();
					dataStream.Write(postData, 0, postData.Length);
					dataStream.Close();
				}

				httpWResponseTicket = (HttpWebResponse)webRequestGetCookie.GetResponse();
				// When the reply sets several cookies, the header holds them all in one value, and
				// only the part before the first ';' survives the cut below.
				strCook = httpWResponseTicket.Headers["Set-Cookie"];
				// Falls back to the Cookie header on the request itself.
				if (strCook == null) strCook  = webRequestGetCookie.Headers["Cookie"];

        // Everything from the first ';' is dropped, to keep the name=value pair. "ID=abc; path=/; HttpOnly"
        // becomes "ID=abc".
        int semicolonIndex = strCook.IndexOf(";");
        if (semicolonIndex != -1) strCook = strCook.Substring(0, semicolonIndex);
				httpWResponseTicket.Close();
				return strCook;
			}
			catch (Exception e)
			{

				// Any failure, including a reply with no cookie, shows a message and returns "".
				MessageBox.Show (e.Message, "小秘书", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return "";
			}
		}
	}
}
