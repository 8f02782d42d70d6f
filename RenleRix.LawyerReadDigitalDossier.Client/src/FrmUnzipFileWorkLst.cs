/*
 * Single shared window that extracts packages on a background pipeline and shows each task in a
 * tree bound to _works. AddWork queues tasks; the start step counts entries, the unzip step
 * extracts into DossierFilePath under the upper-cased GUID with the package password, and the
 * complete and error callbacks set the state. Each state change calls RefreshRows, which hops to
 * the UI thread. A user close only hides the window, so queued work continues.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using RenleRix.LawyerReadDigitalDossier.Client.CommonLib;
using RenleRix.LawyerReadDigitalDossier.Client.Pipeline;
using RenleRix.LawyerReadDigitalDossier.Client.Unzip;

namespace RenleRix.LawyerReadDigitalDossier.Client {
    /// <summary>
    /// 解压列表（单例）：在后台流水线中把数据包解压到 DossierFilePath\GUID，逐行显示状态和进度
    /// </summary>
    public partial class FrmUnzipFileWorkLst : XtraForm {
        private static FrmUnzipFileWorkLst _instance;

        /// <summary>
        /// 获取解压列表；释放后再取得到新的实例
        /// </summary>
        public static FrmUnzipFileWorkLst GetInstance() {
            // A disposed form cannot be shown again, so a new one with an empty list and a fresh
            // pipeline replaces it.
            if (_instance == null || _instance.IsDisposed)
                _instance = new FrmUnzipFileWorkLst();
            return _instance;
        }

        private readonly List<UnZipWorkInfo> _works = new List<UnZipWorkInfo>();
        private readonly PipelineBackgroundWorker<UnZipWorkInfo, UnZipWorkInfo> _worker;

        private FrmUnzipFileWorkLst() {
            InitializeComponent();
            treeList1.DataSource = _works;
            _worker = new PipelineBackgroundWorker<UnZipWorkInfo, UnZipWorkInfo>(PipelineWorkCompleteMode.DisorderBeginInvoke, 1,
                StartUnZip, UnZipComplete, UnZipException);
            _worker.StartInitExceptionEvent += worker_StartInitExceptionEvent;
            _worker.AddWorkDelegate(2, UnZip);
            _worker.Start();
            FormClosing += FrmUnzipFileWorkLst_FormClosing;
            Disposed += (s, e) => _worker.Dispose();
        }

        /// <summary>
        /// 加入解压任务；等待或正在解压的任务不重复加入，已结束的任务重新开始
        /// </summary>
        public void AddWork(IEnumerable<UnZipWorkInfo> works) {
            // A task already listed and waiting or extracting is skipped; any other task, new or
            // finished, is reset to waiting with position 0 and no error, then queued again.
            var adds = works.Where(i => !(_works.Contains(i) && (i.UnZipType == EnumUnZipType.等待 || i.UnZipType == EnumUnZipType.正在解压))).ToList();
            foreach (var i in adds) {
                i.UnZipType = EnumUnZipType.等待;
                i.Position = 0;
                i.Errmsg = string.Empty;
                if (!_works.Contains(i)) _works.Add(i);
            }
            // Assigning the source again lets the tree pick up rows added to the plain List, which
            // raises no change notifications.
            treeList1.DataSource = _works;
            foreach (var i in adds)
                _worker.AddWork(i);
        }

        /// <summary>
        /// 开始任务：文件数为数据包中的条目数
        /// </summary>
        private UnZipWorkInfo StartUnZip(PipelineBackgroundWorker<UnZipWorkInfo, UnZipWorkInfo> worker, UnZipWorkInfo info) {
            using (var zip = new SharpZipLibHelper(info.FileName))
                info.FileCount = (int)zip.Count;
            return info;
        }

        private void UnZip(PipelineBackgroundWorker<UnZipWorkInfo, UnZipWorkInfo> worker, AbstractPipelineDelegateArgs<UnZipWorkInfo> args) {
            var info = args.UserToken;
            info.UnZipType = EnumUnZipType.正在解压;
            RefreshRows();
            using (var zip = new SharpZipLibHelper(info.FileName))
                zip.UnZip(info.FileName, Path.Combine(DataSource.DossierFilePath, info.IdentityInfo.Guid.ToUpper()), info.IdentityInfo.Password, true);
            // Position is set only after extraction returns, so it goes straight from 0 to the
            // entry count.
            info.Position = info.FileCount;
        }

        private void UnZipComplete(PipelineBackgroundWorker<UnZipWorkInfo, UnZipWorkInfo> worker, AbstractPipelineDelegateArgs<UnZipWorkInfo> args) {
            args.UserToken.UnZipType = EnumUnZipType.解压完成;
            RefreshRows();
        }

        private void UnZipException(PipelineBackgroundWorker<UnZipWorkInfo, UnZipWorkInfo> worker, AbstractPipelineExceptionDelegateArgs<UnZipWorkInfo> args) {
            // Only the last collected error is shown.
            args.UserToken.Errmsg = args.Errors.Last().Message;
            args.UserToken.UnZipType = EnumUnZipType.错误;
            RefreshRows();
        }

        private void worker_StartInitExceptionEvent(object sender, PipelineWorkStartInitExceptionEventArgs<UnZipWorkInfo> e) {
            e.Parameter.Errmsg = e.Exception.Message;
            e.Parameter.UnZipType = EnumUnZipType.错误;
            RefreshRows();
        }

        /// <summary>
        /// 在界面线程重绘各行
        /// </summary>
        private void RefreshRows() {
            // Calls arriving before the handle exists or after disposal are dropped, since
            // BeginInvoke needs a live handle.
            if (IsDisposed || !IsHandleCreated)
                return;
            if (InvokeRequired) {
                BeginInvoke(new Action(RefreshRows));
                return;
            }
            treeList1.Invalidate();
        }

        /// <summary>
        /// 用户关闭时只隐藏，后台解压继续；随案件列表关闭时释放
        /// </summary>
        private void FrmUnzipFileWorkLst_FormClosing(object sender, FormClosingEventArgs e) {
            // Other close reasons go through, disposing the form and with it the pipeline.
            if (e.CloseReason != CloseReason.UserClosing)
                return;
            e.Cancel = true;
            Hide();
        }
    }
}
