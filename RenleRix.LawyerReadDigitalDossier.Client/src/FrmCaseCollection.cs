/*
 * Lists the cases the signed-in user may read and sends the ticked ones to the shared unzip list.
 * Show(userName, password) filters stored packages by validity, user name and password, sorts them
 * by BMSAH and fills the tree in the same order as _cases, which the button handler relies on to
 * map a node back to its case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraEditors;
using SCFBaseLib;
using RenleRix.LawyerReadDigitalDossier.Client.CommonLib;
using RenleRix.LawyerReadDigitalDossier.Client.Unzip;

namespace RenleRix.LawyerReadDigitalDossier.Client {
    /// <summary>
    /// 案件列表：列出已导入、未过期且属于当前登录用户的数据包，勾选的案件送入解压列表
    /// </summary>
    public partial class FrmCaseCollection : XtraForm {
        private List<UnZipWorkInfo> _cases = new List<UnZipWorkInfo>();

        public FrmCaseCollection() {
            InitializeComponent();
        }

        /// <summary>
        /// 按登录的用户名和密码列出案件并显示窗体；没有可阅读的案件时给出提示
        /// </summary>
        public void Show(string userName, string password) {
            _cases = DataSource.GetStoredDossiers()
                .Where(i => i.IdentityInfo.ValidDatetime >= DateTime.Now
                            && i.IdentityInfo.UserName == userName && i.IdentityInfo.Password == password)
                .OrderBy(i => i.BMSAH).ToList();
            treeList1.Nodes.Clear();
            foreach (var i in _cases)
                treeList1.AppendNode(new object[] { i.BMSAH, i.Name, i.IdentityInfo.ValidDatetime.ToString("yyyy-MM-dd HH:mm") }, null);
            Show();
            if (_cases.Count == 0)
                ModuleBaseUserControl.ShowInfomation(this, "没有可阅读的案件。");
        }

        /// <summary>
        /// 把勾选的案件送入解压列表
        /// </summary>
        private void btnUnzip_Click(object sender, EventArgs e) {
            // A node's index among the root nodes equals its case's index in _cases because both
            // are filled in one pass; changing one without the other would mismatch them.
            var chosen = treeList1.Nodes.Where(n => n.Checked).Select(n => _cases[treeList1.Nodes.IndexOf(n)]).ToList();
            if (chosen.Count == 0) {
                ModuleBaseUserControl.ShowInfomation(this, "请勾选要阅读的案件。");
                return;
            }
            var lst = FrmUnzipFileWorkLst.GetInstance();
            lst.AddWork(chosen);
            lst.Show();
            lst.Activate();
        }
    }
}
