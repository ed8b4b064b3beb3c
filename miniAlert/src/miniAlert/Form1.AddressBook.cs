/*
 * Loads the cached organisation file and address book XML from the AddressBook folder into
 * treeView1 and listView_ad. It lists people for the chosen department or for a keyword search,
 * and opens person pages or a memo from the context menu. g_addressXmlDoc is kept for later tree
 * selections and is null whenever loading failed or a file is missing. Which companies are visible
 * follows g_viewOtherCompany and the top-level parts of g_userDepartment. All XPath queries quote
 * user text through XPathLiteral.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Web;
using System.Windows.Forms;
using System.Reflection.Emit;

namespace miniAlert
{
    partial class Form1
    {

        /// <summary>
        /// Needs both 组织架构.xml (department paths) and 通讯录.xml (people grouped in DEPT elements); if
        /// either is missing it returns before touching the tree or list.
        /// </summary>
        public void InitAddressBook()
        {
            // Cleared first so a skipped or failed load never leaves an older document in use.
            g_addressXmlDoc = null;
            if (!Directory.Exists(mainPath + "\\AddressBook"))
                Directory.CreateDirectory(mainPath + "\\AddressBook");
            if (!System.IO.File.Exists(mainPath + "\\AddressBook\\组织架构.xml"))
                return;
            if (!System.IO.File.Exists(mainPath + "\\AddressBook\\通讯录.xml"))
                return;

            int i, n;
            string sFile;

            string sTempName = "";

            try
            {
                treeView1.ItemHeight = 24;

                treeView1.Nodes.Clear();
                listView_ad.Items.Clear();
                sFile = mainPath + "\\AddressBook\\组织架构.xml";
                TreeNode nd;

                XmlDocument docDEPT = new XmlDocument();
                docDEPT.Load(sFile);

                g_addressXmlDoc = new XmlDocument();
                g_addressXmlDoc.Load(mainPath + "\\AddressBook\\通讯录.xml");

                XmlNodeList nodeList;
                nodeList = docDEPT.SelectNodes("/NAMES/DEPT");
                // g_userDepartment may list several departments separated by '|'. The root is the
                // part before the first backslash: "总公司\财务部|分公司\销售部" gives the roots 总公司 and 分公司.
                string[] listDept = g_userDepartment.Split('|');
                string[] listDeptRoot = new string[listDept.Length];
                for (i = 0; i < listDept.Length; i++)
                    listDeptRoot[i] = CommonTools.Left(listDept[i], "\\");
                n = nodeList.Count;
                for (i = 0; i < n; i++)
                {
                    sTempName = nodeList[i].InnerText;
                    // Appending a backslash makes a top-level name come back whole ("总公司" becomes
                    // "总公司\", then "总公司"). Departments outside the user's roots are skipped unless
                    // g_viewOtherCompany is set.
                    if ((!g_viewOtherCompany) && (Array.IndexOf(listDeptRoot, CommonTools.Left(sTempName + "\\", "\\")) == -1))
                        continue;

                    
                    nd = AddTreeNode(treeView1, sTempName);
                    // Expands every ancestor of the user's current department so its node is
                    // visible; the node itself stays collapsed.
                    if (sTempName == g_userCurrentDepartment)
                    {
                        for (TreeNode nd2 = nd.Parent; nd2 != null; nd2 = nd2.Parent)
                        {                            
                            nd2.Expand();
                        }
                    }
                }


                // count(*)>3 keeps only persons with at least four child elements, because
                // children 0 to 3 are read below.
                nodeList = g_addressXmlDoc.SelectNodes("/NAMES/DEPT[@name=" + XPathLiteral(g_userCurrentDepartment) + "]/P[count(*)>3]");
                n = nodeList.Count;

                listView_ad.BeginUpdate();
                for (i = 0; i < n; i++)
                {
                    ListViewItem lvItem = new ListViewItem(nodeList[i].ChildNodes[0].InnerText);
                    lvItem.SubItems.Add(nodeList[i].ChildNodes[1].InnerText);
                    // A fifth child, when present, goes in as the third column ahead of children 2
                    // and 3.
                    if (nodeList[i].ChildNodes.Count > 4)
                        lvItem.SubItems.Add(nodeList[i].ChildNodes[4].InnerText);
                    lvItem.SubItems.Add(nodeList[i].ChildNodes[2].InnerText);
                    lvItem.SubItems.Add(nodeList[i].ChildNodes[3].InnerText);

                    listView_ad.Items.Add(lvItem);
                }
                listView_ad.EndUpdate();
            }
            catch (XmlException er)
            {
                // Also cleared when the address book itself parsed but a later step failed, so
                // tree selections show nothing after any load error.
                g_addressXmlDoc = null;

                CommonTools.msgbox("通讯录读取失败：" + er.Message, "", "error");
            }
            catch (Exception er)
            {
                g_addressXmlDoc = null;

                CommonTools.msgbox("通讯录读取失败：" + er.Message, "", "error");
            }
        }



        /// <summary>
        /// Adds a department node keyed by its full path and labelled with the last segment. The
        /// parent is found by key anywhere in the tree, and a missing parent is added first by
        /// recursion. On an empty tree, "A\B\C" adds A, then A\B, then A\B\C labelled C. Top-level
        /// nodes get image 12.
        /// </summary>
        TreeNode AddTreeNode(TreeView tv, string sText)
        {
            TreeNode newNode = null;
            TreeNode[] parents = null;

            string sLeft = "";
            int iSep = sText.LastIndexOf("\\");
            if (iSep != -1)
                sLeft = sText.Substring(0, iSep);
            else
                sLeft = "";
            if (sLeft != "")
            {
                // Searches all levels, because the parent key is a full path that can be nested at
                // any depth.
                parents = tv.Nodes.Find(sLeft, true);
                if (parents.Length != 0)
                    newNode = parents[0].Nodes.Add(sText, sText.Substring(iSep + 1));
                else
                {
                    AddTreeNode(tv, sLeft);
                    parents = tv.Nodes.Find(sLeft, true);
                    if (parents.Length != 0)
                        newNode = parents[0].Nodes.Add(sText, sText.Substring(iSep + 1));
                }
            }
            else
                newNode = tv.Nodes.Add(sText, sText, 12);
            return newNode;
        }

        /// <summary>
        /// ShowDialog does not dispose the form on close, so it is disposed here; menu_about3_Click
        /// and menu_sendMailToPerson_Click do the same.
        /// </summary>
        private void menu_createMemo_Click(object sender, EventArgs e)
        {
            MemoForm f = new MemoForm();
            f.ShowDialog();
            f.Dispose();
        }

        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Restores the fifth column's header, which a search renames to 部门.
            listView_ad.Columns[4].Text = "E-mail地址";
            // Unknown means the selection was made by code rather than by the user, and such
            // selections are ignored.
            if (e.Action != TreeViewAction.Unknown)
            {
                e.Node.SelectedImageIndex = (e.Node.Parent == null) ? 12 : 11;
                tabPage_ad.Text = "通讯录";
                listView_ad.Items.Clear();

                ListViewItem lvItem;

                // FullPath joins the node labels with the tree's path separator, a backslash by
                // default, which rebuilds the full department name used in the DEPT name
                // attribute.
                string sPath = e.Node.FullPath;
                XmlNodeList nodeList;
                string sUserName = "";

                if (g_addressXmlDoc == null)
                    return;
                XmlNode xnLimitItem = g_addressXmlDoc.SelectSingleNode("/NAMES/LimitItem/LimitPerson");
                string sLimitPerson;
                if (xnLimitItem != null)
                    sLimitPerson = "," + xnLimitItem.InnerText + ",";
                else
                    sLimitPerson = "";

                xnLimitItem = g_addressXmlDoc.SelectSingleNode("/NAMES/LimitItem/CanViewPerson");
                string sCanView;
                if (xnLimitItem != null)
                    sCanView = "," + xnLimitItem.InnerText + ",";
                else
                    sCanView = "";

                nodeList = g_addressXmlDoc.SelectNodes("/NAMES/DEPT[@name=" + XPathLiteral(sPath) + "]/P[count(*)>3]");
                int n = nodeList.Count;
                if (n > 0)
                {
                    listView_ad.BeginUpdate();
                    for (int i = 0; i < n; i++)
                    {
                        sUserName = nodeList[i].ChildNodes[0].InnerText;

                        lvItem = new ListViewItem(sUserName);
                        // For a person on the limited list, the second column is shown only when
                        // the current user is on the can-view list; otherwise it stays blank.
                        if (sLimitPerson.IndexOf("," + sUserName + ",") != -1)
                        {
                            //只有特权用户才能看到，其他人看不到此人
                            if (sCanView.IndexOf("," + g_userName2 + ",") != -1)
                                lvItem.SubItems.Add(nodeList[i].ChildNodes[1].InnerText);
                            else
                                lvItem.SubItems.Add("");
                        }
                        else
                            lvItem.SubItems.Add(nodeList[i].ChildNodes[1].InnerText);
                        if (nodeList[i].ChildNodes.Count > 4)
                            lvItem.SubItems.Add(nodeList[i].ChildNodes[4].InnerText);
                        lvItem.SubItems.Add(nodeList[i].ChildNodes[2].InnerText);
                        lvItem.SubItems.Add(nodeList[i].ChildNodes[3].InnerText);

                        listView_ad.Items.Add(lvItem);

                    }
                    listView_ad.EndUpdate();
                    tabControl2.SelectedIndex = 0;
                    // Online status is refreshed only when the user's functions include WinQ.
                    if (g_functions.IndexOf("WinQ") != -1)
                        UpdateOnlineUserDisplay(listView_ad);
                    
                }
            }
        }

        /// <summary>
        /// XPath 1.0 string literals cannot escape quotes. The method uses single quotes, or double
        /// quotes when the text contains a single quote, and falls back to concat when both appear.
        /// For a'b"c it yields concat('a',"'",'b"c').
        /// </summary>
        private static string XPathLiteral(string s)
        {
            if (s.IndexOf('\'') == -1)
                return "'" + s + "'";
            if (s.IndexOf('"') == -1)
                return "\"" + s + "\"";
            return "concat('" + s.Replace("'", "',\"'\",'") + "')";
        }

        private void handleSearchADB()
        {
            string sKeyword = "";
            listView_ad.Items.Clear();

            ListViewItem lvItem;

            string sFile = mainPath + "\\AddressBook\\通讯录.xml";
            XmlNodeList nodeList;
            XmlDocument xmlDoc = new XmlDocument();
            try
            {
                // Each search reloads the address book from disk instead of using g_addressXmlDoc.
                xmlDoc.Load(sFile);
            }
            catch (Exception er)
            {
                CommonTools.msgbox("通讯录读取失败：" + er.Message, "", "error");
                return;
            }

            sKeyword = toolStripTextBox1.Text.Trim();
            string lower = "abcdefghijklmnopqrstuvwxyz";
            string upper = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";


            string[] listDept = g_userDepartment.Split('|');
            string sWhere = "";
            int n;
            // Each root adds contains(@name,'root\') followed by " or ". The last four characters
            // remove the trailing " or ", so one root 总公司 gives [contains(@name,'总公司\')].
            if (! g_viewOtherCompany)
            {                
                for (int i = 0; i < listDept.Length; i++)
                    sWhere += "contains(@name," + XPathLiteral(CommonTools.Left(listDept[i], "\\") + "\\") + ") or ";
                if (sWhere != "")
                {
                    sWhere = "[" + sWhere.Substring(0, sWhere.Length - 4) + "]";
                }
            }
            // B and A are matched case-sensitively. N and C are upper-cased with translate and
            // compared to the upper-cased keyword, so ASCII letters match in either case. An empty
            // keyword matches every person, since contains with '' is always true.
            nodeList = xmlDoc.SelectNodes("/NAMES/DEPT" + sWhere + "/P[count(*)>3][contains(B," + XPathLiteral(sKeyword) + ") or contains(A," + XPathLiteral(sKeyword) + ") or " +
                      "contains(translate(N,'" + lower + "','" + upper + "')," + XPathLiteral(sKeyword.ToUpper()) + ") or " +
                      "contains(translate(C,'" + lower + "','" + upper + "')," + XPathLiteral(sKeyword.ToUpper()) + ")" +
                      "]");


            n = nodeList.Count;
            if (n == 0)
            {
                CommonTools.msgbox("没有结果", "", "info");
            }
            else
            {

                // The fifth column now shows the department after the first backslash:
                // "总公司\财务部\一组" shows as "财务部\一组".
                listView_ad.Columns[4].Text = "部门";
                listView_ad.BeginUpdate();
                for (int i = 0; i < n; i++)
                {
                    lvItem = new ListViewItem(nodeList[i].ChildNodes[0].InnerText);
                    lvItem.SubItems.Add(nodeList[i].ChildNodes[1].InnerText);
                    if (nodeList[i].ChildNodes.Count > 4)
                        lvItem.SubItems.Add(nodeList[i].ChildNodes[4].InnerText);
                    lvItem.SubItems.Add(nodeList[i].ChildNodes[2].InnerText);
                    lvItem.SubItems.Add(CommonTools.Right(nodeList[i].ParentNode.Attributes["name"].InnerText, "\\"));

                    listView_ad.Items.Add(lvItem);

                }
                toolStripStatusLabel1.Text = "搜索到 " + n.ToString() + " 个结果";
                if (g_functions.IndexOf("WinQ") != -1)
                    UpdateOnlineUserDisplay(listView_ad);
                listView_ad.EndUpdate();
                tabPage_ad.Text = "搜索结果";
                tabControl2.SelectedIndex = 0;
                tabControl1.SelectedTab = tabPage_addbook;
            }
        }


        private void button_searchName_Click(object sender, EventArgs e)
        {
            handleSearchADB();

        }
        /// <summary>
        /// Every UTF-8 byte becomes %25, the escape for '%', followed by its hex value, so the text
        /// ends up escaped twice: "A" (0x41) gives "%2541". Upper-casing affects only the hex
        /// letters.
        /// </summary>
        public static string EncodeURI(string s)
        {
            int i;
            byte[] bytes = Encoding.UTF8.GetBytes(s);
            string result = "";
            for (i = 0; i < bytes.Length; i++)
                result += "%25" + string.Format("{0:x}", bytes[i]);
            return result.ToUpper();
        }
        private void listView_ad_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listView_ad.SelectedIndices.Count > 0)
                toolStripStatusLabel1.Text = "双击鼠标或者按回车键，可以打开查看详细的个人信息。按鼠标右键查看菜单。";
            else
                toolStripStatusLabel1.Text = "";
        }

        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            toolStripStatusLabel1.Text = "";
        }

        private void menu_about3_Click(object sender, EventArgs e)
        {
            AboutForm f = new AboutForm();
            f.ShowDialog();
            f.Dispose();
        }

        private void menu_viewPersonDetail_Click(object sender, EventArgs e)
        {
            string sURL = "";
            // SourceControl is the list view the context menu was opened on; the first selected
            // item's text is used.
            ListView lv = (ListView)contextMenu_person.SourceControl;
            string sName = lv.Items[lv.SelectedIndices[0]].Text;
            sURL = g_serverName + "/oanames.nsf/($VIMPeopleByLastName)/" + HttpUtility.UrlEncode(sName) + "?OpenDocument";
            openUrl3(sURL);
        }

        private void menu_sendMailToPerson_Click(object sender, EventArgs e)
        {
            string sReceiver = "";

            int i = 0;
            ListView lv = (ListView)contextMenu_person.SourceControl;
            // All selected names are joined with commas and the trailing comma is dropped: 张三 and
            // 李四 give "张三,李四". With nothing selected, nothing opens.
            if (lv.SelectedIndices.Count > 0)
            {
                for (i = 0; i < lv.SelectedIndices.Count; i++)
                   sReceiver += lv.Items[lv.SelectedIndices[i]].Text + ",";
                if (sReceiver != "")
                    sReceiver = sReceiver.Substring(0, sReceiver.Length - 1);
                MemoForm f = new MemoForm();
                f.textBox_sendTo.Text = sReceiver;
                f.ShowDialog();
                f.Dispose();
            }
        }
    }
}
