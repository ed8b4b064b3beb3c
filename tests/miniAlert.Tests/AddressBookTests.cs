/*
 * Drives the main form's address-book, mail-list and menu handlers through Ui.Run and Ui.Call,
 * then checks what the tree, the lists, the message log and the browser log show. Each test builds
 * an Env and opens the form on a tab with Open. It then either invokes named event handlers
 * directly, or rewrites the book files under the AddressBook folder and calls InitAddressBook
 * again. Rows and ShowDepartment are the shared readers: ShowDepartment fires the tree's
 * AfterSelect for one node path and returns the rows that follow. Messages are drained with
 * Ui.TakeMessages, so each assertion sees only what was shown since the last take.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using miniAlert;
using Xunit;
using static miniAlert.Tests.ScheduleTests;

namespace miniAlert.Tests
{
    public class AddressBookTests
    {
        /// <summary>
        /// Flattens the list into one string array per item: the item text first, then its subitems
        /// in column order. An empty list gives an empty array.
        /// </summary>
        static string[][] Rows(ListView lv)
        {
            return Ui.Run(() => lv.Items.Cast<ListViewItem>().Select(i => i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text).ToArray()).ToArray());
        }

        /// <summary>
        /// Selects a department node by its path and returns the rows it produces, so tests can
        /// compare departments without a real mouse click.
        /// </summary>
        static string[][] ShowDepartment(Form1 frm, string path)
        {
            Ui.Run(() =>
            {
                // Find with searchAllChildren true matches node keys; here the key is the
                // backslash-joined path such as 示例公司\\技术部, and [0] throws when no node has it.
                TreeNode node = F<TreeView>(frm, "treeView1").Nodes.Find(path, true)[0];
                // Calling the handler directly makes the list refresh before Rows reads it.
                Ui.Call(frm, "treeView1_AfterSelect", null, new TreeViewEventArgs(node, TreeViewAction.ByMouse));
            });
            return Rows(F<ListView>(frm, "listView_ad"));
        }

        [Fact]
        public void LoadDownloadsTheBookAndFillsTreeAndList()
        {
            using (Env env = new Env())
            {
                // Opening on the address-book tab loads the book; before any selection the list
                // holds the people of 办公室, which is why only 张三 and 李四 appear.
                Form1 frm = Open(env, "tabPage_addbook");
                TreeView tree = F<TreeView>(frm, "treeView1");
                Assert.Equal(new[] { "示例公司" }, Ui.Run(() => tree.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray()));
                Assert.Equal(new[] { "办公室", "技术部", "财务部" }, Ui.Run(() => tree.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray()));
                Assert.Equal(new[] { "张三", "李四" }, Rows(F<ListView>(frm, "listView_ad")).Select(r => r[0]));
                // In a department view the fifth column holds the e-mail; the search results below
                // put the department there instead.
                Assert.Equal(new[] { new[] { "王五", "010-2345", "工程师", "13800000003", "ww@example.com" } }, ShowDepartment(frm, "示例公司\\技术部"));
            }
        }

        [Fact]
        public void BookThatIsNotXmlIsReportedWhenThePickerOpens()
        {
            using (Env env = new Env())
            {
                // Both book files get the same HTML body, so neither parses as XML when the picker
                // loads them.
                string dir = System.IO.Path.Combine(CommonTools.MainPath, "AddressBook");
                System.IO.Directory.CreateDirectory(dir);
                foreach (string f in new[] { "组织架构.xml", "通讯录.xml" })
                    System.IO.File.WriteAllText(System.IO.Path.Combine(dir, f), "<html><body>请先登录<br></body></html>");
                // The picker's Load handler is invoked directly and the dialog is disposed at
                // once; only the message it reports is checked.
                Ui.Run(() => { using (SelectPersonForm dlg = new SelectPersonForm()) Ui.Call(dlg, "SelectPersonForm_Load", null, EventArgs.Empty); });
                Assert.Contains(Ui.TakeMessages(), m => m.Contains("通讯录的数据格式不正确"));
            }
        }

        [Fact]
        public void RestrictedPhoneIsBlankForOthers()
        {
            using (Env env = new Env())
            {
                // Logged in as lisi rather than the default user, so 王五's restricted phone must
                // come back as an empty second column.
                Form1 frm = Open(env, "tabPage_addbook", "lisi", "ls123");
                Assert.Equal("", ShowDepartment(frm, "示例公司\\技术部")[0][1]);
            }
        }

        [Fact]
        public void SearchBoxFindsByNameAndPhoneAndSaysWhenNothingMatches()
        {
            using (Env env = new Env())
            {
                Form1 frm = Open(env, "tabPage_addbook");
                // Types the text into the toolbar box and fires KeyDown with Return, which starts
                // the search, then returns the resulting rows.
                Func<string, string[][]> search = text =>
                {
                    Ui.Run(() =>
                    {
                        F<ToolStripTextBox>(frm, "toolStripTextBox1").Text = text;
                        Ui.Call(frm, "toolStripTextBox1_KeyDown", null, new KeyEventArgs(Keys.Return));
                    });
                    return Rows(F<ListView>(frm, "listView_ad"));
                };
                Assert.Equal(new[] { new[] { "王五", "010-2345", "工程师", "13800000003", "技术部" } }, search("王五"));
                // Searching for the office number 010-3456 finds 赵六, so the phone column is
                // matched as well as the name.
                Assert.Equal(new[] { "赵六" }, search("010-3456").Select(r => r[0]));
                // Successful searches show no message; only the empty search below adds 没有结果.
                Assert.Empty(Ui.TakeMessages());
                Assert.Empty(search("没有这个人"));
                Assert.Equal(new[] { "没有结果" }, Ui.TakeMessages());
            }
        }

        [Fact]
        public void QuickMenuEntryOpensItsPageInTheBrowser()
        {
            using (Env env = new Env())
            {
                Form1 frm = Open(env, "tabPage_addbook");
                Ui.Run(() =>
                {
                    ToolStripMenuItem topic = (ToolStripMenuItem)F<ToolStripDropDownButton>(frm, "createNew").DropDownItems.Cast<ToolStripItem>().First(i => i.Text == "新建");
                    Assert.Equal(new[] { "任务", "请示", "请假" }, topic.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
                    // Index 2 is the third entry, 请假, whose form URL the browser log must then
                    // show.
                    topic.DropDownItems[2].PerformClick();
                });
                // The browser is started in the background, so the test waits until the log holds
                // a URL.
                Assert.True(Ui.WaitFor(() => env.BrowserUrls().Length > 0));
                // The page URL is wrapped in a LoginHelper call that carries the current session
                // key and the full target as RedirectTo.
                Assert.EndsWith("/domcfg.nsf/LoginHelper?OpenAgent&Key=" + CommonTools.DomAuthSessId + "&RedirectTo=" + env.Server.BaseUrl + "/weboa/flow/qj.nsf/Leave?OpenForm",
                    env.BrowserUrls()[0]);
                // The .html file next to the browser log holds the page that was shown, which must
                // name the logged-in user.
                Assert.Contains("用户：张三", System.IO.File.ReadAllText(env.BrowserLog + ".html"));
            }
        }

        [Fact]
        public void ExtendMenuEntryIsInBothMenusAndOpensItsPage()
        {
            using (Env env = new Env())
            {
                Form1 frm = Open(env, "tabPage_addbook");
                // Extension entries share the item name ExtendMenu and are sorted by text, so the
                // two menus may list them in any order.
                Func<ToolStripItemCollection, string[]> extend = items => items.Cast<ToolStripItem>().Where(i => i.Name == "ExtendMenu").Select(i => i.Text).OrderBy(t => t).ToArray();
                Assert.Equal(new[] { "公司门户", "帮助文档" }.OrderBy(t => t), Ui.Run(() => extend(F<ContextMenuStrip>(frm, "contextMenuStrip1").Items)));
                Assert.Equal(new[] { "公司门户", "帮助文档" }.OrderBy(t => t), Ui.Run(() => extend(F<ToolStripDropDownButton>(frm, "ic").DropDownItems)));
                Ui.Run(() => F<ToolStripDropDownButton>(frm, "ic").DropDownItems.Cast<ToolStripItem>().First(i => i.Text == "公司门户").PerformClick());
                Assert.True(Ui.WaitFor(() => env.BrowserUrls().Length > 0));
                Assert.EndsWith("&RedirectTo=" + env.Server.BaseUrl + "/weboa/portal.nsf/Home?OpenPage", env.BrowserUrls()[0]);
            }
        }

        [Fact]
        public void ColumnClickSortsUpThenDown()
        {
            using (Env env = new Env())
            {
                Form1 frm = Open(env, "tabPage_mail");
                ListView mail = F<ListView>(frm, "listView2");
                // Each call clicks column index 2 again and returns the subjects; the first click
                // sorts ascending and the second reverses the order.
                Func<string[]> subjects = () => { Ui.Run(() => Ui.Call(frm, "listView2_ColumnClick", mail, new ColumnClickEventArgs(2))); return Rows(mail).Select(r => r[2]).ToArray(); };
                string[] up = subjects();
                // The expected order uses StringComparer.CurrentCulture, so the list's ascending
                // sort must agree with culture ordering for these subjects.
                Assert.Equal(up.OrderBy(s => s, StringComparer.CurrentCulture), up);
                // The header text ends with an arrow for the direction: ↑ after the first click
                // and ↓ after the second.
                Assert.EndsWith("↑", Ui.Run(() => mail.Columns[2].Text));
                Assert.Equal(Enumerable.Reverse(up), subjects());
                Assert.EndsWith("↓", Ui.Run(() => mail.Columns[2].Text));
            }
        }

        /// <summary>
        /// Same steps as the search lambda above, shared by the later tests.
        /// </summary>
        static string[][] SearchRows(Form1 frm, string text)
        {
            Ui.Run(() =>
            {
                F<ToolStripTextBox>(frm, "toolStripTextBox1").Text = text;
                Ui.Call(frm, "toolStripTextBox1_KeyDown", null, new KeyEventArgs(Keys.Return));
            });
            return Rows(F<ListView>(frm, "listView_ad"));
        }

        [Fact]
        public void ApostropheInDepartmentNameListsSelectsAndSearches()
        {
            using (Env env = new Env())
            {
                // The user's department is changed under the server lock before the form opens, so
                // the downloaded book holds a path with an apostrophe.
                lock (env.Server.Sync) env.Server.Users[0].Department = "O'Neil公司\\办公室";
                Form1 frm = Open(env, "tabPage_addbook");
                // Only 张三 is in that department now; listing, selecting and searching must all
                // cope with the apostrophe.
                Assert.Equal(new[] { "张三" }, Rows(F<ListView>(frm, "listView_ad")).Select(r => r[0]));
                Assert.Equal(new[] { "张三" }, ShowDepartment(frm, "O'Neil公司\\办公室").Select(r => r[0]));
                Assert.Equal(new[] { new[] { "张三", "010-1234", "主任", "13800000001", "办公室" } }, SearchRows(frm, "张三"));
            }
        }

        [Fact]
        public void ShortEntryIsLeftOutAndUnreadableBookIsReported()
        {
            using (Env env = new Env())
            {
                Form1 frm = Open(env, "tabPage_addbook");
                // The opened form keeps its book under mainPath; the file is edited in place and
                // then reloaded.
                string file = System.IO.Path.Combine(Form1.mainPath, "AddressBook", "通讯录.xml");
                // Removing 张三's office and mobile elements makes his entry short; after the reload
                // he must be gone from the list, the department view and search.
                System.IO.File.WriteAllText(file, System.IO.File.ReadAllText(file).Replace("<A>010-1234</A><B>13800000001</B>", ""));
                Ui.Run(() => Ui.Call(frm, "InitAddressBook"));
                Assert.Equal(new[] { "李四" }, Rows(F<ListView>(frm, "listView_ad")).Select(r => r[0]));
                Assert.Equal(new[] { "李四" }, ShowDepartment(frm, "示例公司\\办公室").Select(r => r[0]));
                Assert.Empty(SearchRows(frm, "张三"));
                Assert.Equal(new[] { "没有结果" }, Ui.TakeMessages());
                // A lone unclosed root element is not well-formed XML, so the next reload fails;
                // Single requires exactly one 通讯录读取失败： message.
                System.IO.File.WriteAllText(file, "<NAMES>");
                Ui.Run(() => Ui.Call(frm, "InitAddressBook"));
                Assert.StartsWith("通讯录读取失败：", Ui.TakeMessages().Single());
            }
        }

        [Fact]
        public void MissingBookFilesLeaveTreeClickAndSearchWorking()
        {
            using (Env env = new Env())
            {
                Form1 frm = Open(env, "tabPage_addbook");
                // With the whole AddressBook folder gone, the reload reports one failure, and tree
                // clicks and searches must still return empty rows rather than throw.
                System.IO.Directory.Delete(System.IO.Path.Combine(Form1.mainPath, "AddressBook"), true);
                Ui.Run(() => Ui.Call(frm, "InitAddressBook"));
                Assert.Empty(ShowDepartment(frm, "示例公司\\技术部"));
                Assert.Empty(SearchRows(frm, "王五"));
                Assert.StartsWith("通讯录读取失败：", Ui.TakeMessages().Single());
            }
        }
    }
}
