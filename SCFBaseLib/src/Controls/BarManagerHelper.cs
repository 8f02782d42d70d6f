/*
 * Prepares a shell's DevExpress bar manager for fixed use: it turns off drag borders and all user
 * customisation, left-aligns every item, and appends a right-aligned close button to each
 * main-menu bar. Clicking that button executes the root WorkItem's Close command and then the
 * show-navigate-control command. Setup itself ends by running the hide-navigate-control command.
 */
using DevExpress.XtraBars;
using Microsoft.Practices.CompositeUI;

namespace SCFBaseLib.Controls
{
    public class BarManagerHelper
    {
        public static void AddCloseButton(BarManager barManager, WorkItem rootWorkItem)
        {
            for (int i = barManager.Bars.Count - 1; i >= 0; i--)
            {
                Bar bar = barManager.Bars[i];
                bar.OptionsBar.DrawDragBorder = false;
                if (bar.IsMainMenu)
                {
                    // All items in the manager, not just this bar's, are left-aligned so that the
                    // close button alone sits at the right edge.
                    foreach (BarItem item in barManager.Items)
                    {
                        item.Alignment = BarItemLinkAlignment.Left;
                    }

                    BarButtonItem closeButton = new BarButtonItem();
                    closeButton.Alignment = BarItemLinkAlignment.Right;
                    closeButton.Caption = "关闭";
                    closeButton.Name = "barButtonItemClose";
                    barManager.Items.Add(closeButton);
                    bar.LinksPersistInfo.Add(new LinkPersistInfo(closeButton));
                    closeButton.ItemClick += delegate {
                        rootWorkItem.Commands["Close"].Execute();
                        rootWorkItem.Commands["Command://SmartClient/ShowNavigateControl|显示导航控件"].Execute();
                    };
                }
            }
            barManager.AllowQuickCustomization = false;
            barManager.AllowShowToolbarsPopup = false;
            barManager.AllowMoveBarOnToolbar = false;
            barManager.AllowCustomization = false;

            rootWorkItem.Commands["Command://SmartClient/HideNavigateControl|隐藏导航控件"].Execute();
        }
    }
}
