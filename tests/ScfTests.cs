/*
 * Exercises the SCFBaseLib window, toolbar, message-box, splash, workspace, command and service
 * classes under WinForms, each test driving the real controls on the test thread. Modal boxes
 * block the caller, so Answer clicks them from a WinForms timer that ticks inside the box's own
 * message loop. RecordingAdapter stands in for a toolbar site and records what the library adds
 * and removes there. The BgSvc types count Start and Stop calls and own a thread that only ends if
 * it is terminated, so the tests can see how LoadBackgroundService stops and ends services.
 * BgSvc.Started is a static list shared across tests, so the test that reads it clears it first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Alerter;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.Commands;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.CompositeUI.UIElements;
using SCFBaseLib;
using SCFBaseLib.Commands;
using SCFBaseLib.Controls;
using SCFBaseLib.Services;
using SCFBaseLib.SmartPartInfos;
using SCFBaseLib.Workspaces;
using Xunit;

namespace RenleRix.Tests
{
    /// <summary>
    /// Tests of SCFBaseLib. Windows run under xvfb; modal boxes are answered from a timer.
    /// </summary>
    [Collection("WinForms")]
    public class ScfTests
    {
        /// <summary>
        /// The toolbar site URI that the test registers RecordingAdapter under; the toolbar test
        /// expects RegistToolBarItem to add its item to the adapter at this site.
        /// </summary>
        private const string ToolbarSite = "uisite://shellform/toolbar";

        /// <summary>
        /// Runs once before the class is first used. The copy happens only when the file is absent,
        /// because File.Copy without overwrite throws IOException if the destination already
        /// exists, and that would happen on a second run in the same directory.
        /// </summary>
        static ScfTests()
        {
            // The test runner shadow-copies assemblies; InternalLogService reads log4net.property
            // beside SCFBaseLib.dll, so it is put beside the copy as the build puts it beside the original.
            string dir = Path.GetDirectoryName(typeof(InternalLogService).Assembly.Location);
            // The source is the test's own base directory, where the build output puts the file.
            string source = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log4net.property");
            if (!File.Exists(Path.Combine(dir, "log4net.property")))
                File.Copy(source, Path.Combine(dir, "log4net.property"));
        }

        #region helpers

        /// <summary>
        /// Keeps processing queued window messages until the condition holds or the time limit
        /// passes. A timeout returns silently, so the caller must assert the condition itself.
        /// </summary>
        private static void Pump(Func<bool> until, int milliseconds = 3000)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (!until() && sw.ElapsedMilliseconds < milliseconds)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Takes a snapshot because Application.OpenForms changes as forms close. Enumerating it
        /// live while a handler closes a form would throw InvalidOperationException.
        /// </summary>
        private static IEnumerable<Form> OpenForms()
        {
            return Application.OpenForms.Cast<Form>().ToList();
        }

        /// <summary>
        /// Runs show (which opens a modal message box), clicks the box's button from a timer and
        /// returns the box's caption and owner as seen while it was open.
        /// </summary>
        private static DialogResult Answer(Func<DialogResult> show, string button, out string caption, out Form owner)
        {
            // These locals are written by the tick handler and read after show returns, on the
            // same thread, so no locking is needed.
            string seenCaption = null;
            Form seenOwner = null;
            int ticks = 0;
            // The WinForms timer ticks through the message loop. The modal box's own loop pumps
            // that loop while show() is blocked, so the ticks reach the box.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer() { Interval = 100 };
            timer.Tick += delegate
            {
                // Only this thread's boxes; after 5 s any box left is closed so the run never hangs.
                foreach (Form f in OpenForms().Where(f => f.Modal && !f.InvokeRequired))
                {
                    // Matches the button caption exactly, e.g. "No" finds the No button of a YesNo
                    // box.
                    Button b = f.Controls.OfType<Button>().FirstOrDefault(c => c.Text == button);
                    if (b != null)
                    {
                        // The timer is stopped before the click, so a later tick cannot act on
                        // some other box that opens afterwards.
                        timer.Stop();
                        seenCaption = f.Text;
                        seenOwner = f.Owner;
                        b.PerformClick();
                        return;
                    }
                    // The count rises once per tick for each modal form that lacks the button, and
                    // not when no modal form is open at all. With one such box, 50 ticks at 100 ms
                    // gives about 5 s.
                    if (++ticks > 50)
                        f.Close();
                }
            };
            timer.Start();
            try
            {
                // Blocks until the box is closed; by then the tick handler has recorded what it
                // saw.
                DialogResult result = show();
                caption = seenCaption;
                owner = seenOwner;
                return result;
            }
            finally
            {
                // Runs even if show throws, so no timer outlives the call.
                timer.Dispose();
            }
        }

        /// <summary>
        /// Stands in for a toolbar site and records elements in the order they are added. Add
        /// returns the element it was given, and Remove of an element that is not there leaves the
        /// list unchanged.
        /// </summary>
        private class RecordingAdapter : IUIElementAdapter
        {
            public readonly List<object> Elements = new List<object>();
            public object Add(object uiElement) { Elements.Add(uiElement); return uiElement; }
            public void Remove(object uiElement) { Elements.Remove(uiElement); }
        }

        /// <summary>
        /// Xvfb has no window manager to activate windows: the test raises activation as Windows does.
        /// </summary>
        private class ActivatableForm : ModuleBaseForm
        {
            public ActivatableForm(Control srcControl) : base(srcControl) { }
            /// <summary>
            /// Raises Activated directly, which a window manager would otherwise do.
            /// </summary>
            public void Activation() { OnActivated(EventArgs.Empty); }
        }

        private class ToolView : ModuleBaseUserControl
        {
            /// <summary>
            /// Exposes the protected RegistToolBarItem to the test.
            /// </summary>
            public void Regist(WorkItem root, BarItem item) { RegistToolBarItem(root, item); }
        }

        public class LocalSvc : ILocalService
        {
            public WorkItem MyWorkItem { get; set; }
        }

        public abstract class BgSvc : IBackgroundService
        {
            /// <summary>
            /// Shared by every BgSvc instance and by every test; Start adds to it, so it lists
            /// started services in start order.
            /// </summary>
            public static readonly List<BgSvc> Started = new List<BgSvc>();
            /// <summary>
            /// Counts Stop calls, so tests can check that unregistering or StopAll stopped a
            /// service exactly once.
            /// </summary>
            public int Stops;
            public WorkItem MyWorkItem { get; set; }
            public Thread WorkThread { get; private set; }
            public virtual void Start()
            {
                Started.Add(this);
                // The thread sleeps forever and ends only if it is interrupted or aborted, so a
                // successful Join shows the library ended it. IsBackground keeps it from holding
                // the process open.
                WorkThread = new Thread(() => Thread.Sleep(Timeout.Infinite)) { IsBackground = true };
                WorkThread.Start();
            }
            public virtual void Stop() { Stops++; }
        }

        public class BgA : BgSvc { }
        public class BgB : BgSvc { }
        /// <summary>
        /// Counts the Stop before throwing, so the test can still see that Stop was called.
        /// </summary>
        public class BgThrowsOnStop : BgSvc { public override void Stop() { base.Stop(); throw new InvalidOperationException("stop"); } }
        /// <summary>
        /// Throws before base.Start, so this service is never added to Started and never gets a
        /// thread.
        /// </summary>
        public class BgThrowsOnStart : BgSvc { public override void Start() { throw new InvalidOperationException("start"); } }

        private static string Qualified(Type t)
        {
            // Builds a type name with the assembly's simple name and no version. For a nested
            // class such as BgA, FullName uses '+', e.g. RenleRix.Tests.ScfTests+BgA followed by a
            // comma and the assembly name.
            return t.FullName + ", " + t.Assembly.GetName().Name;
        }

        #endregion

        [Fact]
        public void ModuleBaseForm_ReportsLoadClosingAndClosedForTheWrappedControl()
        {
            TextBox inner = new TextBox();
            ActivatableForm form = new ActivatableForm(inner);
            // The form both wraps inner as its source and hosts it, so the event args can be
            // compared with inner.
            form.Controls.Add(inner);
            List<string> seen = new List<string>();
            // Starts true so the first Close is refused, showing that a cancelled close leaves the
            // form and the control alive.
            bool cancel = true;
            form.WindowFormLoad += (s, e) => seen.Add("load:" + (e == null));
            form.WindowFormActivated += (s, e) => seen.Add("activated:" + (e.SmartPart == inner));
            form.WindowFormClosing += (s, e) => { seen.Add("closing:" + (e.SmartPart == inner)); e.Cancel = cancel; };
            form.WindowFormClosed += (s, e) => seen.Add("closed:" + (e.SmartPart == inner));
            try
            {
                form.Show();
                form.Activation();
                form.Close();
                Assert.False(form.IsDisposed);
                Assert.True(inner.Visible);
                cancel = false;
                form.Close();
                // Closing is reported for each Close attempt, twice here, but Closed only for the
                // one that went through. Load is expected to carry null args.
                Assert.Equal(new[] { "load:True", "activated:True", "closing:True", "closing:True", "closed:True" }, seen);
                // After the real close, the wrapped control is expected to be hidden.
                Assert.False(inner.Visible);
            }
            finally
            {
                form.Dispose();
            }
        }

        [Fact]
        public void ModuleBaseForm_ReportsItselfWithoutSourceAndNothingForAnEmptyWrapper()
        {
            ModuleBaseForm own = new ModuleBaseForm();
            object reported = null;
            own.WindowFormClosed += (s, e) => reported = e.SmartPart;
            own.Show();
            own.Close();
            // Built without a source control, the form is expected to report itself as the smart
            // part.
            Assert.Same(own, reported);

            // The Label is wrapped but never added to the form. The test expects no Closing event
            // in that case, so the cancelling handler cannot stop the close, and the modeless form
            // is disposed.
            ModuleBaseForm empty = new ModuleBaseForm(new Label());
            bool closing = false;
            empty.WindowFormClosing += (s, e) => { closing = true; e.Cancel = true; };
            empty.Show();
            empty.Close();
            Assert.False(closing);
            Assert.True(empty.IsDisposed);
        }

        [Fact]
        public void ModuleBaseUserControl_ToolbarItemsFollowActivationAndLeaveTheSiteOnClose()
        {
            WorkItem root = new WorkItem();
            RecordingAdapter toolbar = new RecordingAdapter();
            root.UIExtensionSites.RegisterSite(ToolbarSite, toolbar);
            ToolView view = new ToolView();
            BarButtonItem item = new BarButtonItem() { Caption = "刷新" };
            // Registering is expected to add the item to the toolbar site straight away, before
            // any activation.
            view.Regist(root, item);
            Assert.Equal(new object[] { item }, toolbar.Elements);

            List<string> events = new List<string>();
            bool cancel = true;
            view.Activated += (s, e) => events.Add("activated:" + item.Visibility);
            view.InActivated += (s, e) => events.Add("inactivated:" + item.Visibility);
            view.Closing += (s, e) => { events.Add("closing"); e.Cancel = cancel; };
            view.Closed += (s, e) => events.Add("closed");

            view.Activate();
            // A cancelled close keeps the item visible and still at the site.
            view.Close();
            Assert.Equal(BarItemVisibility.Always, item.Visibility);
            Assert.Equal(new object[] { item }, toolbar.Elements);

            cancel = false;
            view.Close();
            // The expected order: Activated sees the item shown, Closing is raised for both
            // attempts, then InActivated already sees it hidden, then Closed. After the real close
            // the site is expected to be empty.
            Assert.Equal(new[] { "activated:Always", "closing", "closing", "inactivated:Never", "closed" }, events);
            Assert.Empty(toolbar.Elements);
        }

        [Fact]
        public void MessageHelpers_AskThroughXtraMessageBoxWithTheCaller()
        {
            string caption;
            Form owner;
            using (Form parent = new Form())
            {
                parent.Show();
                // Button2 is named as the default, but the timer clicks No explicitly. The box is
                // expected to carry the given caption and be owned by the form that was passed in.
                DialogResult result = Answer(() => ModuleBaseUserControl.ShowQuestion(parent, "继续？", "询问", MessageBoxButtons.YesNo, MessageBoxDefaultButton.Button2), "No", out caption, out owner);
                Assert.Equal(DialogResult.No, result);
                Assert.Equal("询问", caption);
                Assert.Same(parent, owner);
                // ShowError returns nothing, so the lambda supplies None. The box is expected to
                // use a fixed error caption.
                Answer(() => { ModuleBaseUserControl.ShowError("出错了"); return DialogResult.None; }, "OK", out caption, out owner);
                Assert.Equal("错误", caption);
            }
        }

        [Fact]
        public void MessageHelpers_AskOverTheSplashWhileItShows()
        {
            string caption;
            Form owner;
            // Opens the splash with no parent. The message helpers below are then expected to
            // place their boxes over the splash.
            ProgressForm.ShowForm(null, "导入文件", "正在导入……");
            try
            {
                Form splash = OpenForms().Single(f => f is ProgressForm);
                // The call names no owner, yet the box is expected to be owned by the splash and
                // to show the fixed question caption rather than the second argument.
                DialogResult result = Answer(() => ModuleBaseUserControl.ShowQuestion("覆盖吗？", "操作提示"), "Yes", out caption, out owner);
                Assert.Equal(DialogResult.Yes, result);
                Assert.Equal("问题", caption);
                Assert.Same(splash, owner);
                // A custom title is passed, but the test expects the fixed warning caption and the
                // splash as owner.
                Answer(() => { ModuleBaseUserControl.ShowWarning("注意", "自定义标题"); return DialogResult.None; }, "OK", out caption, out owner);
                Assert.Equal("警告", caption);
                Assert.Same(splash, owner);
            }
            finally
            {
                // Closes the splash in finally, so a failing assert does not leave a splash open
                // for later tests.
                ProgressForm.CloseForm();
            }
        }

        [Fact]
        public void ProgressForm_ShowsOneSplashWithTitleAndMessageUntilClosed()
        {
            using (Form parent = new Form())
            {
                parent.Show();
                ProgressForm.ShowForm(parent, "标题一", "消息一");
                // A second ShowForm while one is shown must not open another window; Single below
                // fails on two. The splash is expected to carry the second title and message.
                ProgressForm.ShowForm(parent, "导入文件", "正在导入a.zip文件，请稍后……");
                try
                {
                    Assert.True(ProgressForm.IsSplashFormVisible);
                    Form splash = OpenForms().Single(f => f is ProgressForm);
                    Assert.Equal("导入文件", splash.Text);
                    Assert.Same(parent, splash.Owner);
                    // The title and message are looked up among the splash's direct Label
                    // children.
                    List<string> texts = splash.Controls.OfType<Label>().Select(l => l.Text).ToList();
                    Assert.Contains("导入文件", texts);
                    Assert.Contains("正在导入a.zip文件，请稍后……", texts);
                }
                finally
                {
                    ProgressForm.CloseForm();
                }
                Assert.False(ProgressForm.IsSplashFormVisible);
                Assert.DoesNotContain(OpenForms(), f => f is ProgressForm);
                // A CloseForm with no splash open is expected to do nothing rather than throw.
                ProgressForm.CloseForm();
            }
        }

        [Fact]
        public void XtraWindowWorkspace_ShowsActivatesHidesAppliesInfoAndCloses()
        {
            XtraWindowWorkspace workspace = new XtraWindowWorkspace();
            UserControl part = new UserControl();
            List<string> events = new List<string>();
            bool cancel = true;
            workspace.SmartPartActivated += (s, e) => events.Add("activated:" + (e.SmartPart == part));
            workspace.SmartPartClosing += (s, e) => { events.Add("closing:" + (e.SmartPart == part)); e.Cancel = cancel; };

            // Width and Height are given here; the title is checked below.
            workspace.Show(part, new XtraWindowSmartPartInfo() { Title = "视图", Width = 400, Height = 300 });
            // Windows maps each shown part to the form that hosts it.
            Form window = workspace.Windows[part];
            Assert.True(window.Visible);
            Assert.Equal("视图", window.Text);
            // Showing reparents the part into its window.
            Assert.Same(window, part.Parent);
            Assert.Same(part, workspace.ActiveSmartPart);
            Assert.Contains("activated:True", events);

            workspace.Hide(part);
            Assert.False(window.Visible);
            // Activate on a hidden part is expected to show its window again and make the part
            // active.
            workspace.Activate(part);
            Assert.True(window.Visible);
            Assert.Same(part, workspace.ActiveSmartPart);

            // Applying new info is expected to change the existing window in place rather than
            // create a new one.
            workspace.ApplySmartPartInfo(part, new XtraWindowSmartPartInfo() { Title = "新标题", FormBorderStyle = FormBorderStyle.FixedDialog });
            Assert.Equal("新标题", window.Text);
            Assert.Equal(FormBorderStyle.FixedDialog, window.FormBorderStyle);

            // With the close cancelled, the window stays visible and the part stays listed.
            workspace.Close(part);
            Assert.True(window.Visible);
            Assert.Single(workspace.SmartParts);

            cancel = false;
            // The real close is expected to dispose the window and detach the part without
            // disposing it, so the test disposes the part itself.
            workspace.Close(part);
            Assert.Empty(workspace.SmartParts);
            Assert.Empty(workspace.Windows);
            Assert.True(window.IsDisposed);
            Assert.Null(part.Parent);
            Assert.False(part.IsDisposed);
            part.Dispose();
        }

        [Fact]
        public void XtraWindowWorkspace_ModalShowReturnsWhenTheWindowIsClosed()
        {
            XtraWindowWorkspace workspace = new XtraWindowWorkspace();
            UserControl part = new UserControl();
            List<object> closing = new List<object>();
            workspace.SmartPartClosing += (s, e) => closing.Add(e.SmartPart);
            Form shown = null;
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer() { Interval = 200 };
            // While Show is blocked in the modal loop the test holds no reference to the window,
            // so the tick finds it through the part's FindForm and closes it.
            timer.Tick += delegate { timer.Stop(); shown = part.FindForm(); shown.Close(); };
            timer.Start();
            workspace.Show(part, new XtraWindowSmartPartInfo() { Title = "模式", Modal = true });
            timer.Dispose();
            Assert.IsType<ModuleBaseForm>(shown);
            // Closing the window is expected to raise SmartPartClosing once for the part, then
            // leave the workspace empty with the part hidden.
            Assert.Equal(new object[] { part }, closing);
            Assert.Empty(workspace.SmartParts);
            Assert.Empty(workspace.Windows);
            Assert.False(part.Visible);
            shown.Dispose();
        }

        [Fact]
        public void XtraWindowWorkspace_DisposingAShownPartClosesItsWindow()
        {
            XtraWindowWorkspace workspace = new XtraWindowWorkspace();
            UserControl part = new UserControl();
            workspace.Show(part);
            Form window = workspace.Windows[part];
            // Disposing the part alone is expected to remove it and dispose its window; the
            // Windows lookup then throws KeyNotFoundException.
            part.Dispose();
            Assert.Empty(workspace.SmartParts);
            Assert.True(window.IsDisposed);
            Assert.Throws<KeyNotFoundException>(() => workspace.Windows[part]);
        }

        [Fact]
        public void BarManagerHelper_AddsARightAlignedCloseButtonToTheMainMenuOnly()
        {
            using (Form shell = new Form())
            using (BarManager manager = new BarManager() { Form = shell })
            {
                Bar menu = new Bar(manager, "主菜单");
                manager.MainMenu = menu;
                Bar tools = new Bar(manager, "工具条");
                BarButtonItem save = new BarButtonItem() { Caption = "保存", Alignment = BarItemLinkAlignment.Right };
                manager.Items.Add(save);
                menu.LinksPersistInfo.Add(new LinkPersistInfo(save));
                WorkItem root = new WorkItem();
                List<string> run = new List<string>();
                foreach (string name in new[] { "Close", "Command://SmartClient/ShowNavigateControl|显示导航控件", "Command://SmartClient/HideNavigateControl|隐藏导航控件" })
                {
                    string n = name;
                    root.Commands[n].ExecuteAction += delegate { run.Add(n.Split('/').Last()); };
                }

                // Adding the button is expected to run the hide-navigation command once, straight
                // away.
                BarManagerHelper.AddCloseButton(manager, root);
                Assert.Equal(new[] { "HideNavigateControl|隐藏导航控件" }, run);
                // The new close button is expected to be the last link of the main menu.
                BarItem close = menu.LinksPersistInfo.Last().Item;
                Assert.Equal("关闭", close.Caption);
                Assert.Equal(BarItemLinkAlignment.Right, close.Alignment);
                // The existing right-aligned item is expected to be moved to the left, so that
                // only the close button stays on the right.
                Assert.Equal(BarItemLinkAlignment.Left, save.Alignment);
                // The non-main bar is expected to get no link.
                Assert.Empty(tools.LinksPersistInfo);
                // Drag borders and every customization option are expected to be switched off on
                // both bars.
                Assert.False(menu.OptionsBar.DrawDragBorder || tools.OptionsBar.DrawDragBorder);
                Assert.False(manager.AllowCustomization || manager.AllowMoveBarOnToolbar || manager.AllowQuickCustomization || manager.AllowShowToolbarsPopup);

                // Clicking close is expected to run the close command, then the show-navigation
                // command, in that order.
                close.PerformClick();
                Assert.Equal(new[] { "HideNavigateControl|隐藏导航控件", "Close", "ShowNavigateControl|显示导航控件" }, run);
            }
        }

        [Fact]
        public void BarButtonItemCommandAdapter_StatusDrivesTheItemAndClickExecutes()
        {
            BarButtonItem item = new BarButtonItem() { Caption = "保存" };
            Command command = new WorkItem().Commands["Save"];
            int executed = 0;
            command.ExecuteAction += delegate { executed++; };
            // The adapter is tied to the item's ItemClick event, which is how a click reaches the
            // command.
            command.AddCommandAdapter(new BarButtonItemCommandAdapter(item, "ItemClick"));

            item.PerformClick();
            Assert.Equal(1, executed);
            // Disabled is expected to grey out the item but keep it visible, Unavailable to hide
            // it, and Enabled to restore both.
            command.Status = CommandStatus.Disabled;
            Assert.False(item.Enabled);
            Assert.Equal(BarItemVisibility.Always, item.Visibility);
            command.Status = CommandStatus.Unavailable;
            Assert.Equal(BarItemVisibility.Never, item.Visibility);
            command.Status = CommandStatus.Enabled;
            Assert.True(item.Enabled);
            Assert.Equal(BarItemVisibility.Always, item.Visibility);
        }

        [Fact]
        public void GlobalEventService_PassesCommandTypeAndTextWithANullSender()
        {
            List<string> seen = new List<string>();
            // The handler records whether the sender was null, along with the command type and the
            // data.
            GlobalEventService service = new GlobalEventService((s, e) => seen.Add((s == null) + ":" + e.cmdType + ":" + e.Data));
            service.UpdateStatusText(StatuCmdEnum.Message, "已保存");
            Assert.Equal(new[] { "True:Message:已保存" }, seen);
            // With a null handler, sending an update is expected not to throw.
            new GlobalEventService(null).UpdateStatusText(StatuCmdEnum.SysInfo, "无人接收");
        }

        [Fact]
        public void InternalLogService_WritesTheLogFileConfiguredBesideTheAssembly()
        {
            // The static constructor put this file beside the loaded assembly; the service reads
            // it from there.
            Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(typeof(InternalLogService).Assembly.Location), "log4net.property")));
            // The Guid makes the marker unique, so lines left in the log by earlier runs cannot
            // satisfy the check.
            string marker = "日志测试 " + Guid.NewGuid();
            IInternalLogService log = InternalLogService.Log;
            Assert.Same(log, InternalLogService.InternalLog);
            Assert.True(log.IsDebugEnabled);
            log.Error(marker, new InvalidOperationException("内部异常"));
            // The log is expected under a log folder in the base directory.
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log", "SCFBaseLib.log");
            string text;
            // FileShare.ReadWrite lets the read succeed even if the logger still holds the file
            // open for writing.
            using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (StreamReader reader = new StreamReader(fs))
                text = reader.ReadToEnd();
            // Expects level, logger name, a dash and then the message, followed by the inner
            // exception text.
            Assert.Contains("ERROR SCFBaseLib.Services.InternalLogService - " + marker, text);
            Assert.Contains("内部异常", text);
        }

        [Fact]
        public void LoadBackgroundService_RegistersOnceUnregistersStopsAndTerminates()
        {
            WorkItem root = new WorkItem();
            // Clears the static list, since other tests may have started services.
            BgSvc.Started.Clear();
            Assert.True(LoadBackgroundService.RegistBackgroundService(root, Qualified(typeof(BgA))));
            // Registering the same type twice still reports success but is expected not to start
            // it again; Started holds one BgA.
            Assert.True(LoadBackgroundService.RegistBackgroundService(root, Qualified(typeof(BgA))));
            Assert.True(LoadBackgroundService.RegistBackgroundService(root, Qualified(typeof(BgB))));
            Assert.True(LoadBackgroundService.RegistBackgroundService(root, Qualified(typeof(BgThrowsOnStop))));
            Assert.Equal(new[] { typeof(BgA), typeof(BgB), typeof(BgThrowsOnStop) }, BgSvc.Started.Select(b => b.GetType()));
            Assert.All(BgSvc.Started, b => Assert.Same(root, b.MyWorkItem));
            BgSvc a = BgSvc.Started[0], b2 = BgSvc.Started[1], thrower = BgSvc.Started[2];

            // Unregistering is expected to call Stop once. A second attempt finds nothing and
            // returns false.
            Assert.True(LoadBackgroundService.UnRegistBackgroundService<BgA>());
            Assert.Equal(1, a.Stops);
            Assert.False(LoadBackgroundService.UnRegistBackgroundService<BgA>());
            // Stop throws: the worker thread is aborted and the service still leaves.
            Assert.True(LoadBackgroundService.UnRegistBackgroundService<BgThrowsOnStop>());
            // The sleeping thread ends only if the library ends it, so a successful join shows it
            // was terminated.
            Assert.True(thrower.WorkThread.Join(3000));

            // StopAll is expected to call Stop on the remaining service and leave its thread
            // running. TerminateAll then ends the thread and removes the service.
            LoadBackgroundService.StopAll();
            Assert.Equal(1, b2.Stops);
            Assert.True(b2.WorkThread.IsAlive);
            LoadBackgroundService.TerminateAll();
            Assert.True(b2.WorkThread.Join(3000));
            Assert.False(LoadBackgroundService.UnRegistBackgroundService<BgB>());
        }

        [Fact]
        public void LoadBackgroundService_StartsWithTheWorkItemAndRefusesBadServices()
        {
            WorkItem root = new WorkItem();
            // Unknown type names are refused with or without an assembly part.
            Assert.False(LoadBackgroundService.RegistBackgroundService(root, "RenleRix.Tests.NoSuchService, RenleRix.Tests"));
            Assert.False(LoadBackgroundService.RegistBackgroundService(root, "RenleRix.Tests.NoSuchService"));
            // A service whose Start throws is refused and not kept, so unregistering it then
            // fails.
            Assert.False(LoadBackgroundService.RegistBackgroundService(root, Qualified(typeof(BgThrowsOnStart))));
            Assert.False(LoadBackgroundService.UnRegistBackgroundService<BgThrowsOnStart>());
        }

        [Fact]
        public void LoadLocalService_LoadsByTypeNameOnceAndServesByExactType()
        {
            WorkItem first = new WorkItem();
            ILocalService service = LoadLocalService.LoadService(first, Qualified(typeof(LocalSvc)));
            Assert.IsType<LocalSvc>(service);
            Assert.Same(first, service.MyWorkItem);
            // A second load by the same name is expected to return the first instance and keep its
            // first WorkItem.
            Assert.Same(service, LoadLocalService.LoadService(new WorkItem(), Qualified(typeof(LocalSvc))));
            Assert.Same(first, service.MyWorkItem);
            Assert.Same(service, LoadLocalService.LoadService<LocalSvc>());
            // Lookup is by exact type, so asking for the interface finds nothing and returns null.
            Assert.Null(LoadLocalService.LoadService<ILocalService>());
            // A bad type name is expected to throw a plain Exception whose message holds the
            // library's fixed configuration text.
            Exception e = Assert.Throws<Exception>(() => LoadLocalService.LoadService(first, "RenleRix.Tests.NoSuchService, RenleRix.Tests"));
            Assert.Contains("类型配置不正确", e.Message);
        }

        [Fact]
        public void ShowAlertControl_OpensAnAlertOverTheViewsForm()
        {
            using (Form shell = new Form())
            {
                ModuleBaseUserControl view = new ModuleBaseUserControl();
                // The view is hosted in the shell so its form can be found.
                shell.Controls.Add(view);
                shell.Show();
                AlertControl alert = new AlertControl();
                view.ShowAlertControl(alert, new AlertInfo("提醒", "有新的案卷"));
                // The alert window is found by its caption and is expected to be owned by the
                // shell and to show the text.
                Form window = OpenForms().Single(f => f.Text == "提醒");
                Assert.Same(shell, window.Owner);
                Assert.True(window.Visible);
                Assert.Contains(window.Controls.Cast<Control>(), c => c.Text == "有新的案卷");
                window.Close();
            }
        }
    }
}
