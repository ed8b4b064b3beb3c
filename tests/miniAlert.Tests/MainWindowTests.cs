/*
 * Opens the main window through Env, waits until the title starts with 小秘书 followed by an opening
 * parenthesis, and then checks that the tab control holds all six function pages by name. The page
 * names are read inside Ui.Run, the same way the other tests read control state.
 */
using System.Linq;
using System.Windows.Forms;
using miniAlert;
using Xunit;

namespace miniAlert.Tests
{
    public class MainWindowTests
    {
        [Fact]
        public void MainWindowShowsTheProfilesFunctions()
        {
            using (Env env = new Env())
            {
                Form1 frm = env.OpenMainWindow();
                TabControl tabs = Ui.Get<TabControl>(frm, "tabControl1");
                Assert.True(Ui.WaitFor(() => frm.Text.StartsWith("小秘书 (")));
                string[] names = Ui.Run(() => tabs.TabPages.Cast<TabPage>().Select(p => p.Name).ToArray());
                foreach (string page in new[] { "tabPage_todo", "tabPage_mail", "tabPage_tongzhi", "tabPage_schedule", "tabPage_addbook", "tabPage_netdisk" })
                    Assert.Contains(page, names);
            }
        }
    }
}
