/*
 * Shows a dialog for picking mail recipients from an address book stored as two XML files under
 * Form1.mainPath. The department file builds the tree on the left. The person file fills the
 * check-box list, either for the selected department or for a name search. Checked names are
 * copied under one of three fixed roots of the public treeView2, which is where the picked names
 * are held when the dialog closes. The caller can prefill those roots through the three selected*
 * strings before Load runs. The update button downloads both files, then LoadAddressBook reloads
 * them and InitAddressBook rebuilds the tree and list from the new documents.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Xml;

namespace miniAlert
{
	public class SelectPersonForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Department tree; each node's key is its full backslash path as built by AddTreeNode,
		/// which treeView1_AfterSelect turns back into the department name it queries.
		/// </summary>
		private System.Windows.Forms.TreeView treeView1;
		private System.Windows.Forms.ListView listView_ad;
		private System.Windows.Forms.ColumnHeader column_name;
		private System.Windows.Forms.Button button_sendTo;
		private System.Windows.Forms.Button button_copyTo;
		private System.Windows.Forms.Button button_blindCopyTo;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox textBox_searchName;
		private System.Windows.Forms.Button button_search;
		private System.Windows.Forms.Button button_ok;
		private System.Windows.Forms.Button button_cancel;
		/// <summary>
		/// Picked names live here as children of the three fixed roots; button1_Click and
		/// button2_Click only ever remove children, never roots.
		/// </summary>
		public System.Windows.Forms.TreeView treeView2;
		private System.Windows.Forms.Button button3;
		private System.Windows.Forms.Label label_searchResult;
		private System.Windows.Forms.Button button_update;
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Comma-separated names read in Load to prefill the matching root of treeView2.
		/// </summary>
		public string selectedSendTo;
		/// <summary>
		/// Same as selectedSendTo, but for root 1 (Copy).
		/// </summary>
		public string selectedCopyTo;
		/// <summary>
		/// Same as selectedSendTo, but for root 2 (Blind copy).
		/// </summary>
		public string selectedBlindCopyTo;

		/// <summary>
		/// Null until the first update click, when button_update_Click creates it.
		/// </summary>
		public GarvoTec.HttpTool http;
		/// <summary>
		/// Both documents are replaced by new instances on every LoadAddressBook call, so the
		/// search and tree handlers always query the latest loaded files.
		/// </summary>
		public XmlDocument xmlDept;
		public XmlDocument xmlPerson;

		public SelectPersonForm()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			this.selectedSendTo = "";
			this.selectedCopyTo = "";
			this.selectedBlindCopyTo = "";
			this.http = null;
			InitializeComponent();
		}

		// Returns false when a file is not valid XML (an error page saved by a download, say);
		// the message is shown and the tree and list show what could be read.
		private bool LoadAddressBook()
		{
			bool bLoaded = true;
			xmlDept = new XmlDocument();
			// With no resolver, Load does not fetch DTDs or entities the file refers to.
			xmlDept.XmlResolver = null;
			xmlPerson = new XmlDocument();
			xmlPerson.XmlResolver = null;
			try
			{
				// If the department file fails, the person file is never loaded and xmlPerson
				// stays an empty document, so searches and department clicks find nobody. Only
				// XmlException is caught; other load errors, such as a missing file, propagate to
				// the caller.
				xmlDept.Load(Form1.mainPath+"\\AddressBook\\组织架构.xml");
				xmlPerson.Load(Form1.mainPath+"\\AddressBook\\通讯录.xml");
			}
			catch(System.Xml.XmlException xmle)
			{
				CommonTools.msgbox(xmle.Message+"\r\n\r\n通讯录的数据格式不正确，这可能是因为用户名和密码不对引起的。\r\n请确认您设置的登录OA的密码是否正确？","","");
				bLoaded = false;
			}

			// This runs even after a failed load, so the old tree and list are cleared and
			// replaced by whatever could be read.
			InitAddressBook();
			return bLoaded;
		}
		private void SelectPersonForm_Load(object sender, System.EventArgs e)
		{
			// The address book is loaded before the prefill so the list and tree are ready when
			// the dialog first shows.
			LoadAddressBook();

			if(selectedSendTo!="")
			{
				// treeView2 always has three designer-made roots: 0 holds To, 1 Copy and 2 Blind
				// copy, and every index below relies on that order.
				string[] names = CommonTools.VerifyCommaString(selectedSendTo).Split(new char[]{','});
 				// Each comma-separated piece becomes one child with no duplicate check: "A,B,A"
 				// gives three children.
 				for(int i=0;i<names.Length;i++)
					treeView2.Nodes[0].Nodes.Add(names[i]);
			}

			if(selectedCopyTo!="")
			{
				string[] names = CommonTools.VerifyCommaString(selectedCopyTo).Split(new char[]{','});
				for(int i=0;i<names.Length;i++)
					treeView2.Nodes[1].Nodes.Add(names[i]);
			}

			if(selectedBlindCopyTo!="")
			{
				string[] names = CommonTools.VerifyCommaString(selectedBlindCopyTo).Split(new char[]{','});
				for(int i=0;i<names.Length;i++)
					treeView2.Nodes[2].Nodes.Add(names[i]);
			}
			treeView2.ExpandAll();
		}

		// 生成 XPath 字符串字面量，避免单引号破坏查询
		private static string XPathLiteral(string value)
		{
			// A null value is treated as empty and yields ''.
			if(value==null)
				value="";
			// A value with no single quote, such as abc, becomes 'abc'; O'Neil has no double quote
			// and becomes "O'Neil".
			if(value.IndexOf('\'')==-1)
				return "'"+value+"'";
			if(value.IndexOf('"')==-1)
				return "\""+value+"\"";
			// XPath 1.0 has no escape for quotes, so a value holding both kinds is split at each
			// single quote and rejoined with concat: O'Ne"il becomes concat('O',"'",'Ne"il').
			return "concat('"+value.Replace("'","',\"'\",'")+"')";
		}

		private void InitAddressBook()
		{
			int  i,p_count;
			string deptPath="";
			try
			{
				// 部门
				treeView1.Nodes.Clear();
				listView_ad.Items.Clear();

				// Each DEPT element's text is a full path such as A\B\C; AddTreeNode creates any
				// missing ancestors, so parents need not come first in the file.
				XmlNodeList nodeList = xmlDept.SelectNodes("/NAMES/DEPT");
				p_count = nodeList.Count;
				TreeNode tmpNode;
				for(i=0;i<p_count;i++)
				{
					deptPath = nodeList[i].InnerText;
					tmpNode = AddTreeNode(treeView1,deptPath);
					// Only the ancestors of the user's department are expanded; the node itself
					// stays collapsed and unselected.
					if(deptPath==Form1.g_userCurrentDepartment)
					{
						// 如果是就展开其上级节点
						TreeNode parentNode = tmpNode.Parent;
						while(parentNode!=null)
						{
							parentNode.Expand();
							parentNode=parentNode.Parent;
						}
					}
				}
				// 人员
				nodeList = xmlPerson.SelectNodes("/NAMES/DEPT[@name="+XPathLiteral(Form1.g_userCurrentDepartment)+"]/P");
				p_count = nodeList.Count;

				listView_ad.BeginUpdate();
				for(i=0;i<p_count;i++)
				{
					ListViewItem oItem;
					// Each P element must have at least four child elements, the first being the
					// name; fewer throws and is reported by the general catch below.
					oItem = new ListViewItem(nodeList[i].ChildNodes[0].InnerText);
					oItem.SubItems.Add(nodeList[i].ChildNodes[1].InnerText);
					oItem.SubItems.Add(nodeList[i].ChildNodes[2].InnerText);
					oItem.SubItems.Add(nodeList[i].ChildNodes[3].InnerText);
					listView_ad.Items.Add(oItem);
				}
				listView_ad.EndUpdate();
			}
			catch(System.Xml.XmlException xmle)
			{
				CommonTools.msgbox(xmle.Message+"\r\n\r\n通讯录的数据格式不正确，这可能是因为用户名和密码不对引起的。\r\n请确认您设置的登录OA的密码是否正确？","","");
			}
			catch(Exception ee)
			{
				CommonTools.msgbox(ee.Message,"","");
				CommonTools.msgbox(ee.StackTrace,"","");
			}
		}

		/// <summary>
		/// Each node's key is the full backslash path and its text is the last segment, so "A\B\C"
		/// gets text "C" under the node keyed "A\B". Missing ancestors are created first by
		/// recursion.
		/// </summary>
		private TreeNode AddTreeNode(TreeView tv, string sText)
		{
			TreeNode node=null;
			TreeNode[] nodes=null;
			string parentPath="";
			// For "A\B\C", pos is 3, the parent key is "A\B" and the new node's text is "C"; a
			// path with no backslash becomes a root keyed and labelled by itself.
			int pos=sText.LastIndexOf("\\");
			if(pos!=-1)
				parentPath=sText.Substring(0,pos);
			else
				parentPath="";
			if(parentPath!="")
			{
				// The search covers all levels and uses the first node found with that key.
				nodes=tv.Nodes.Find(parentPath,true);
				if(nodes.Length!=0)
					node = nodes[0].Nodes.Add(sText,sText.Substring(pos+1));
				else
				{
					// Recursion climbs one level per call until it reaches an existing ancestor or
					// a root, e.g. "A\B\C" with an empty tree adds A, then A\B, then returns here
					// to add C.
					AddTreeNode(tv,parentPath);
					nodes=tv.Nodes.Find(parentPath,true);
					if(nodes.Length!=0)
						node = nodes[0].Nodes.Add(sText,sText.Substring(pos+1));
				}
			}
			else
				node = tv.Nodes.Add(sText,sText);
			return node;
		}

		private void button_cancel_Click(object sender, System.EventArgs e)
		{
            // Setting DialogResult on a form shown modally closes it, so no explicit Close is
            // needed.
            DialogResult = DialogResult.Cancel;
		}

		private void button_ok_Click(object sender, System.EventArgs e)
		{
            DialogResult = DialogResult.OK;
		}

		private void treeView1_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			listView_ad.Items.Clear();
			ListViewItem oItem;
			// FullPath joins node texts with the default backslash separator, which rebuilds the
			// key from AddTreeNode, so the name attribute in the person file must hold that full
			// path.
			string deptPath = e.Node.FullPath;
			// Unlike InitAddressBook, this lists only the name column, so the three extra subitems
			// are not filled here.
			XmlNodeList nodeList = xmlPerson.SelectNodes("/NAMES/DEPT[@name="+XPathLiteral(deptPath)+"]/P");
			int p_count = nodeList.Count;

			listView_ad.BeginUpdate();
			for(int i=0;i<p_count;i++)
			{
				oItem = new ListViewItem(nodeList[i].ChildNodes[0].InnerText);
				listView_ad.Items.Add(oItem);
			}
			listView_ad.EndUpdate();
		}

		private void button_sendTo_Click(object sender, System.EventArgs e)
		{
			// CheckedIndices lists items in ascending index order, so the last checked item's node
			// ends up selected.
			if(listView_ad.CheckedIndices.Count>0)
			{
				int i;
				TreeNode t=null;
				for(i=0;i<listView_ad.CheckedIndices.Count;i++)
				{
					// Unlike listView_ad_ItemChecked, this does not check whether the name is
					// already under root 0.
					t=treeView2.Nodes[0].Nodes.Add(listView_ad.Items[listView_ad.CheckedIndices[i]].Text);
				}
				if(t!=null)
					treeView2.SelectedNode=t;
			
				// All items are unchecked afterwards so the next button press does not add the
				// same people again.
				for(i=0;i<listView_ad.Items.Count;i++)
					listView_ad.Items[i].Checked=false;
			}
			else
				CommonTools.msgbox("请先选择一个要添加的人","","");

		}

		private void button_copyTo_Click(object sender, System.EventArgs e)
		{
			// Checking an item has already put its name under root 0 through
			// listView_ad_ItemChecked, so a name added here also stays under To unless removed.
			if(listView_ad.CheckedIndices.Count>0)
			{
				int i;
				TreeNode t=null;
				for(i=0;i<listView_ad.CheckedIndices.Count;i++)
				{
					t=treeView2.Nodes[1].Nodes.Add(listView_ad.Items[listView_ad.CheckedIndices[i]].Text);
				}
				if(t!=null)
					treeView2.SelectedNode=t;
			
				for(i=0;i<listView_ad.Items.Count;i++)
					listView_ad.Items[i].Checked=false;
			}
			else
				CommonTools.msgbox("请先选择一个要添加的人","","");
		}

		private void button_blindCopyTo_Click(object sender, System.EventArgs e)
		{
			if(listView_ad.CheckedIndices.Count>0)
			{
				int i;
				TreeNode t=null;
				for(i=0;i<listView_ad.CheckedIndices.Count;i++)
				{
					t=treeView2.Nodes[2].Nodes.Add(listView_ad.Items[listView_ad.CheckedIndices[i]].Text);
				}
				if(t!=null)
					treeView2.SelectedNode=t;
			
				for(i=0;i<listView_ad.Items.Count;i++)
					listView_ad.Items[i].Checked=false;
			}
			else
				CommonTools.msgbox("请先选择一个要添加的人","","");
		}

		private void button2_Click(object sender, System.EventArgs e)
		{
			// Only children are cleared; the three roots stay so later index-based code still
			// finds them.
			this.treeView2.Nodes[0].Nodes.Clear();
			this.treeView2.Nodes[1].Nodes.Clear();
			this.treeView2.Nodes[2].Nodes.Clear();
		}

		private void button1_Click(object sender, System.EventArgs e)
		{
			if(this.treeView2.SelectedNode==null)
			{
				// Nothing is selected until the user clicks a node or an add button selects the
				// last node it added.
				Form1._messagebox("请先选择要删除的姓名","","");
			}
			else
			{
				// Root nodes have no separator in FullPath, so the three fixed roots can never be
				// removed.
				if(this.treeView2.SelectedNode.FullPath.IndexOf("\\")==-1)
					// 第一层不能删除
					return;
				else
					this.treeView2.SelectedNode.Remove();
			}
		}

		/// <summary>
		/// The button is hidden in the designer. Each item whose check is switched on here fires
		/// ItemChecked and lands under root 0.
		/// </summary>
		private void button3_Click(object sender, System.EventArgs e)
		{
			int i;
			int l_total = this.listView_ad.Items.Count;
			for(i=0;i<l_total;i++)
				this.listView_ad.Items[i].Checked = this.listView_ad.Items[i].Checked?false:true;
		}

		private void button_search_Click(object sender, System.EventArgs e)
		{
			handleSearchADB();
		}

		private void handleSearchADB()
		{
			// The list is cleared before the query, so a search with no hits leaves it empty.
			listView_ad.Items.Clear();
			ListViewItem oItem;
			// An empty or all-space search gives contains(N,''), which is true for every person,
			// so the whole book is listed.
			XmlNodeList nodeList = xmlPerson.SelectNodes("/NAMES/DEPT/P[contains(N,"+XPathLiteral(this.textBox_searchName.Text.Trim())+")]");
			int p_count = nodeList.Count;
			// With no results the list stays cleared and the result label keeps its previous text.
			if(p_count==0)
			{
				Form1._messagebox("没有结果","","info");
				return;
			}
			listView_ad.BeginUpdate();
			for(int i=0;i<p_count;i++)
			{
				oItem = new ListViewItem(nodeList[i].ChildNodes[0].InnerText);
				listView_ad.Items.Add(oItem);
			}
			this.label_searchResult.Text = p_count.ToString() + " 个结果";
			listView_ad.EndUpdate();
		}

		private void listView_ad_ItemChecked(object sender, System.Windows.Forms.ItemCheckedEventArgs e)
		{
			// Also fires when code checks an item, as button3_Click does.
			if(e.Item.Checked)
			{
				TreeNode t=null;
				int find=0;
				// Only root 0 is scanned, so a name already under Copy or Blind copy is still
				// added to To.
				for(int i=0;i<this.treeView2.Nodes[0].Nodes.Count;i++)
				{
					if(e.Item.Text==this.treeView2.Nodes[0].Nodes[i].Text)
						find=1;
				}
				// A name already present under root 0 is skipped, and the selection is then left
				// unchanged.
				if(find!=1)
					t=treeView2.Nodes[0].Nodes.Add(e.Item.Text);
				if(t!=null)
					treeView2.SelectedNode=t;
			}
		}

		private void textBox_searchName_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Enter runs the same search as the search button.
			if(e.KeyCode==Keys.Return)
			{
				this.handleSearchADB();
			}
		}

		private void button_update_Click(object sender, System.EventArgs e)
		{
			if(this.http==null)
				this.http = new GarvoTec.HttpTool();
			button_update.Enabled=false;
			button_update.Text="更新中...";
			// Lets the disabled button and its new text paint before the blocking download starts.
			Application.DoEvents();

			// On a failed download nothing is reloaded and the current documents stay in use; the
			// success message appears only when both files then parse.
			if(this.DownloadAddressBook()==true)
			{
				if(LoadAddressBook())
					CommonTools.msgbox("更新成功！","","info");
			}

			// The button is re-enabled on every path that returns normally, so another update can
			// be tried.
			button_update.Enabled=true;
			button_update.Text="更新地址本";
		}

		// 下载地址簿
		private bool DownloadAddressBook()
		{
			string destFile = Form1.mainPath+"\\AddressBook\\通讯录.xml";

			string getURL = Form1.g_serverName+"/weboa/common/winfreeinfo.nsf/GetPersonXml?OpenAgent";
			// The password is read once and used for both downloads.
			string getPassword = Form1.getUserPassword();
			// The person file is replaced first, so if the department download fails, the new
			// person file is on disk but is not loaded.
			if(this.http.DownloadFile(getURL,destFile,"通讯录",Form1.g_userName,getPassword,null,false)==false) return false;

			// 下载组织架构
			destFile = Form1.mainPath+"\\AddressBook\\组织架构.xml";
			
			getURL = Form1.g_serverName+"/weboa/common/winfreeinfo.nsf/GetDeptXml?OpenAgent";
			// The department file is written second, so a failure here leaves the new person file
			// alongside the old department file.
			if(this.http.DownloadFile(getURL,destFile,"公司的组织架构",Form1.g_userName,getPassword,null,false)==false) return false;
			return true;
		}

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The designer's components container is disposed only on an explicit Dispose, not
			// from a finalizer.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			System.Windows.Forms.TreeNode treeNode4 = new System.Windows.Forms.TreeNode("收件人");
			System.Windows.Forms.TreeNode treeNode5 = new System.Windows.Forms.TreeNode("抄送");
			System.Windows.Forms.TreeNode treeNode6 = new System.Windows.Forms.TreeNode("密送");
			this.treeView1 = new System.Windows.Forms.TreeView();
			this.listView_ad = new System.Windows.Forms.ListView();
			this.column_name = new System.Windows.Forms.ColumnHeader();
			this.treeView2 = new System.Windows.Forms.TreeView();
			this.button_sendTo = new System.Windows.Forms.Button();
			this.button_copyTo = new System.Windows.Forms.Button();
			this.button_blindCopyTo = new System.Windows.Forms.Button();
			this.button1 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.textBox_searchName = new System.Windows.Forms.TextBox();
			this.button_search = new System.Windows.Forms.Button();
			this.button_ok = new System.Windows.Forms.Button();
			this.button_cancel = new System.Windows.Forms.Button();
			this.button3 = new System.Windows.Forms.Button();
			this.label_searchResult = new System.Windows.Forms.Label();
			this.button_update = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// treeView1
			// 
			this.treeView1.HideSelection = false;
			this.treeView1.ItemHeight = 18;
			this.treeView1.Location = new System.Drawing.Point(10, 7);
			this.treeView1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
			this.treeView1.Name = "treeView1";
			this.treeView1.Size = new System.Drawing.Size(189, 464);
			this.treeView1.TabIndex = 3;
			this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterSelect);
			// 
			// listView_ad
			// 
			this.listView_ad.CheckBoxes = true;
			this.listView_ad.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						   this.column_name});
			this.listView_ad.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.listView_ad.FullRowSelect = true;
			this.listView_ad.Location = new System.Drawing.Point(211, 7);
			this.listView_ad.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
			this.listView_ad.Name = "listView_ad";
			this.listView_ad.Size = new System.Drawing.Size(201, 384);
			this.listView_ad.TabIndex = 1;
			this.listView_ad.UseCompatibleStateImageBehavior = false;
			this.listView_ad.View = System.Windows.Forms.View.Details;
			// 
			// column_name
			// 
			this.column_name.Text = "姓名";
			this.column_name.Width = 133;
			// 
			// treeView2
			// 
			this.treeView2.Location = new System.Drawing.Point(514, 7);
			this.treeView2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
			this.treeView2.Name = "treeView2";
			treeNode4.Name = "节点0";
			treeNode4.Text = "收件人";
			treeNode5.Name = "节点1";
			treeNode5.Text = "抄送";
			treeNode6.Name = "节点2";
			treeNode6.Text = "密送";
			this.treeView2.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
																				  treeNode4,
																				  treeNode5,
																				  treeNode6});
			this.treeView2.Size = new System.Drawing.Size(182, 384);
			this.treeView2.TabIndex = 5;
			// 
			// button_sendTo
			// 
			this.button_sendTo.Location = new System.Drawing.Point(420, 7);
			this.button_sendTo.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
			this.button_sendTo.Name = "button_sendTo";
			this.button_sendTo.Size = new System.Drawing.Size(87, 33);
			this.button_sendTo.TabIndex = 6;
			this.button_sendTo.Text = "收件人->";
			this.button_sendTo.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.button_sendTo.UseVisualStyleBackColor = true;
			this.button_sendTo.Click += new System.EventHandler(this.button_sendTo_Click);
			// 
			// button_copyTo
			// 
			this.button_copyTo.Location = new System.Drawing.Point(420, 55);
			this.button_copyTo.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
			this.button_copyTo.Name = "button_copyTo";
			this.button_copyTo.Size = new System.Drawing.Size(87, 33);
			this.button_copyTo.TabIndex = 7;
			this.button_copyTo.Text = "抄送->";
			this.button_copyTo.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.button_copyTo.UseVisualStyleBackColor = true;
			this.button_copyTo.Click += new System.EventHandler(this.button_copyTo_Click);
			// 
			// button_blindCopyTo
			// 
			this.button_blindCopyTo.Location = new System.Drawing.Point(420, 103);
			this.button_blindCopyTo.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
			this.button_blindCopyTo.Name = "button_blindCopyTo";
			this.button_blindCopyTo.Size = new System.Drawing.Size(87, 33);
			this.button_blindCopyTo.TabIndex = 7;
			this.button_blindCopyTo.Text = "密送->";
			this.button_blindCopyTo.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.button_blindCopyTo.UseVisualStyleBackColor = true;
			this.button_blindCopyTo.Click += new System.EventHandler(this.button_blindCopyTo_Click);
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(421, 265);
			this.button1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(87, 33);
			this.button1.TabIndex = 8;
			this.button1.Text = "<-删除";
			this.button1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// button2
			// 
			this.button2.Location = new System.Drawing.Point(421, 309);
			this.button2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(87, 33);
			this.button2.TabIndex = 9;
			this.button2.Text = "<-全部删除";
			this.button2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.button2.UseVisualStyleBackColor = true;
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(208, 404);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(44, 17);
			this.label1.TabIndex = 10;
			this.label1.Text = "搜索：";
			// 
			// textBox_searchName
			// 
			this.textBox_searchName.Location = new System.Drawing.Point(264, 401);
			this.textBox_searchName.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
			this.textBox_searchName.Name = "textBox_searchName";
			this.textBox_searchName.Size = new System.Drawing.Size(126, 23);
			this.textBox_searchName.TabIndex = 11;
			this.textBox_searchName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_searchName_KeyDown);
			// 
			// button_search
			// 
			this.button_search.Location = new System.Drawing.Point(396, 401);
			this.button_search.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
			this.button_search.Name = "button_search";
			this.button_search.Size = new System.Drawing.Size(59, 23);
			this.button_search.TabIndex = 12;
			this.button_search.Text = "搜索";
			this.button_search.UseVisualStyleBackColor = true;
			this.button_search.Click += new System.EventHandler(this.button_search_Click);
			// 
			// button_ok
			// 
			this.button_ok.Location = new System.Drawing.Point(205, 438);
			this.button_ok.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
			this.button_ok.Name = "button_ok";
			this.button_ok.Size = new System.Drawing.Size(87, 33);
			this.button_ok.TabIndex = 13;
			this.button_ok.Text = "确认(&A)";
			this.button_ok.UseVisualStyleBackColor = true;
			this.button_ok.Click += new System.EventHandler(this.button_ok_Click);
			// 
			// button_cancel
			// 
			this.button_cancel.Location = new System.Drawing.Point(298, 438);
			this.button_cancel.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
			this.button_cancel.Name = "button_cancel";
			this.button_cancel.Size = new System.Drawing.Size(87, 33);
			this.button_cancel.TabIndex = 14;
			this.button_cancel.Text = "取消(&D)";
			this.button_cancel.UseVisualStyleBackColor = true;
			this.button_cancel.Click += new System.EventHandler(this.button_cancel_Click);
			// 
			// button3
			// 
			this.button3.Location = new System.Drawing.Point(421, 195);
			this.button3.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
			this.button3.Name = "button3";
			this.button3.Size = new System.Drawing.Size(87, 33);
			this.button3.TabIndex = 15;
			this.button3.Text = "全选->";
			this.button3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.button3.UseVisualStyleBackColor = true;
			this.button3.Visible = false;
			this.button3.Click += new System.EventHandler(this.button3_Click);
			// 
			// label_searchResult
			// 
			this.label_searchResult.AutoSize = true;
			this.label_searchResult.ForeColor = System.Drawing.SystemColors.ActiveCaption;
			this.label_searchResult.Location = new System.Drawing.Point(517, 360);
			this.label_searchResult.Name = "label_searchResult";
			this.label_searchResult.Size = new System.Drawing.Size(0, 17);
			this.label_searchResult.TabIndex = 16;
			// 
			// button_update
			// 
			this.button_update.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(224)), ((System.Byte)(192)));
			this.button_update.Location = new System.Drawing.Point(588, 437);
			this.button_update.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
			this.button_update.Name = "button_update";
			this.button_update.Size = new System.Drawing.Size(108, 33);
			this.button_update.TabIndex = 17;
			this.button_update.Text = "更新地址本(&U)";
			this.button_update.UseVisualStyleBackColor = false;
			this.button_update.Click += new System.EventHandler(this.button_update_Click);
			// 
			// SelectPersonForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(712, 483);
			this.Controls.Add(this.button_update);
			this.Controls.Add(this.label_searchResult);
			this.Controls.Add(this.button3);
			this.Controls.Add(this.button_cancel);
			this.Controls.Add(this.button_ok);
			this.Controls.Add(this.button_search);
			this.Controls.Add(this.textBox_searchName);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.button_blindCopyTo);
			this.Controls.Add(this.button_copyTo);
			this.Controls.Add(this.button_sendTo);
			this.Controls.Add(this.treeView2);
			this.Controls.Add(this.listView_ad);
			this.Controls.Add(this.treeView1);
			this.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
			this.MaximizeBox = false;
			this.Name = "SelectPersonForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "选人对话框 - 伟峰科技";
			this.Load += new System.EventHandler(this.SelectPersonForm_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
