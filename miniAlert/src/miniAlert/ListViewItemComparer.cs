/*
 * Two comparers sort ListView rows by the text of one column, ascending and descending; the
 * descending one reuses the same column lookup and swaps its arguments.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace miniAlert
{
    // 按点击的列升序排列
    public class ListViewItemComparer : IComparer
    {
        private int col;

        public ListViewItemComparer(int column)
        {
            col = column;
        }

        public int Compare(object x, object y)
        {
            return String.Compare(ColumnText((ListViewItem)x, col), ColumnText((ListViewItem)y, col));
        }

        public static string ColumnText(ListViewItem item, int column)
        {
            // A row with fewer subitems than the column index counts as empty text, so such rows
            // sort first when ascending.
            return column < item.SubItems.Count ? item.SubItems[column].Text : "";
        }
    }

    // 按点击的列降序排列
    public class ListViewItemComparer2 : IComparer
    {
        private int col;

        public ListViewItemComparer2(int column)
        {
            col = column;
        }

        public int Compare(object x, object y)
        {
            return String.Compare(ListViewItemComparer.ColumnText((ListViewItem)y, col), ListViewItemComparer.ColumnText((ListViewItem)x, col));
        }
    }
}
