/*
 * Builds the demo shell: a root WorkItem with a GlobalEventService that writes status text to the
 * status strip, an XtraWindowWorkspace for views, and a BarManager with a main menu and a toolbar
 * registered as a UI extension site. Named commands are wired to menu items and panel actions.
 * Once the shell is shown, OnShown creates the example view with two demo panels, registers its
 * toolbar button and shows it in the workspace; closing the view closes its window.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.Commands;
using SCFBaseLib;
using SCFBaseLib.Commands;
using SCFBaseLib.Controls;
using SCFBaseLib.Services;
using SCFBaseLib.SmartPartInfos;
using SCFBaseLib.Workspaces;

namespace Example
{
    /// <summary>
    /// 壳窗体：根工作项、主菜单与工具条、导航面板、状态条，视图经XtraWindowWorkspace显示
    /// </summary>
    public class ShellForm : XtraForm
    {
        private readonly WorkItem rootWorkItem = new WorkItem();
        private readonly BarManager barManager = new BarManager();
        private readonly XtraWindowWorkspace workspace;
        private readonly ToolStripStatusLabel statusLabel = new ToolStripStatusLabel();
        private readonly Panel navigatePanel = new Panel() { Dock = DockStyle.Left, Width = 160, BackColor = SystemColors.ControlLight };
        private readonly GlobalEventService globalEventService;

        public ShellForm()
        {
            Text = "SCFBaseLib 示例";
            Size = new Size(1000, 700);
            StartPosition = FormStartPosition.CenterScreen;
            navigatePanel.Controls.Add(new Label() { Text = "导航", Dock = DockStyle.Top });
            Controls.Add(navigatePanel);
            StatusStrip statusStrip = new StatusStrip();
            statusStrip.Items.Add(statusLabel);
            // Because the status strip is added last, it docks first and spans the full bottom
            // width, and the navigation panel sits on the left above it.
            Controls.Add(statusStrip);

            // Each UpdateStatusText call ends up in statusLabel, formatted as the command type, a
            // colon, then the data.
            globalEventService = rootWorkItem.Services.Add(new GlobalEventService((s, e) => statusLabel.Text = e.cmdType + "：" + e.Data));
            workspace = new XtraWindowWorkspace(this);

            barManager.Form = this;
            Bar mainMenu = new Bar(barManager, "主菜单");
            barManager.MainMenu = mainMenu;
            Bar toolBar = new Bar(barManager, "工具条");
            // UI elements added to this site name reach toolBar through BarUIAdapter.
            rootWorkItem.UIExtensionSites.RegisterSite("uisite://shellform/toolbar", new BarUIAdapter(toolBar));

            BarButtonItem save = new BarButtonItem() { Caption = "保存", Name = "barButtonItemSave" };
            BarButtonItem toggle = new BarButtonItem() { Caption = "切换保存状态", Name = "barButtonItemToggle" };
            foreach (BarItem item in new BarItem[] { save, toggle })
            {
                // As in BarUIAdapter.Add, each item is first registered with the manager and then
                // linked onto the menu bar.
                barManager.Items.Add(item);
                mainMenu.LinksPersistInfo.Add(new LinkPersistInfo(item));
            }
            // The indexer creates the named command on first access. Save runs its handlers only
            // while its status is Enabled. The toggle moves it along with (status + 1) % 3:
            // Enabled 0 becomes Disabled 1, then Unavailable 2, and 3 % 3 brings it back to
            // Enabled.
            Command saveCommand = rootWorkItem.Commands["Save"];
            // The adapter hooks save's ItemClick so a click executes the command, and later status
            // changes are passed back to the adapter.
            saveCommand.AddCommandAdapter(new BarButtonItemCommandAdapter(save, "ItemClick"));
            saveCommand.ExecuteAction += delegate
            {
                InternalLogService.Log.Info("保存");
                globalEventService.UpdateStatusText(StatuCmdEnum.Message, "已保存：" + DateTime.Now.ToLongTimeString());
            };
            // 启用 -> 禁用 -> 不可用 -> 启用
            toggle.ItemClick += delegate { saveCommand.Status = (CommandStatus)(((int)saveCommand.Status + 1) % 3); };

            rootWorkItem.Commands["Close"].ExecuteAction += delegate
            {
                // If the active smart part is missing or is not a ModuleBaseUserControl, the cast
                // yields null and Close does nothing.
                ModuleBaseUserControl view = workspace.ActiveSmartPart as ModuleBaseUserControl;
                if (view != null)
                    view.Close();
            };
            // Commands are looked up by their full string, so anything that executes these must
            // use exactly the same name, including the part after the pipe.
            rootWorkItem.Commands["Command://SmartClient/ShowNavigateControl|显示导航控件"].ExecuteAction += delegate { navigatePanel.Visible = true; };
            rootWorkItem.Commands["Command://SmartClient/HideNavigateControl|隐藏导航控件"].ExecuteAction += delegate { navigatePanel.Visible = false; };
            BarManagerHelper.AddCloseButton(barManager, rootWorkItem);

            InternalLogService.Log.Info("示例启动");
            globalEventService.UpdateStatusText(StatuCmdEnum.SysInfo, "就绪");
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // This runs after the shell is first shown, so the view window opens over a visible
            // shell.
            ExampleView view = new ExampleView();
            view.AddPanel(Editors.CreatePanel());
            view.AddPanel(Trees.CreatePanel());
            view.RegistToolBar(rootWorkItem, text => globalEventService.UpdateStatusText(StatuCmdEnum.Message, text));
            // When the view raises Closed, its window is also removed from the workspace.
            view.Closed += delegate { workspace.Close(view); };
            workspace.Show(view, new XtraWindowSmartPartInfo() { Title = "示例视图", Width = 900, Height = 560, StartPosition = FormStartPosition.CenterParent });
        }
    }
}
