/*
 * Shows a borderless window that hosts a local HTML login page in a WebBrowser control and wires
 * that page's login, exit and import buttons to C# handlers once the document has loaded. Import
 * reads the GUID of each chosen zip, compares it with the zips already in the dossier source
 * folder, optionally overwrites duplicates, and copies the unexpired packages in under their GUID.
 * Login checks for Adobe software and the two input fields, then hides this form and opens the
 * case collection window. Closing that window disposes the unzip-work singleton and closes this
 * form too.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using SCFBaseLib;
using RenleRix.Common;
using RenleRix.LawyerReadDigitalDossier.Client.CommonLib;
using RenleRix.LawyerReadDigitalDossier.Client.Unzip;
using System.IO;

namespace RenleRix.LawyerReadDigitalDossier.Client {
    public partial class FrmWebBrowerLogin : XtraForm {
        public FrmWebBrowerLogin() {
            InitializeComponent();
            // The page is only navigated in Load, so the button handlers can be attached only
            // after DocumentCompleted fires.
            Load += FrmWebBrowerLogin_Load;
            webBrowser1.DocumentCompleted += webBrowser1_DocumentCompleted;
        }

        /// <summary>
        /// Buttons missing from the page are skipped, so a page without an import button still
        /// works for login and exit.
        /// </summary>
        void webBrowser1_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e) {
            var htmlDoc = webBrowser1.Document;
            var login = htmlDoc.GetElementById("btnLogin");
            if (login != null)
                login.Click += btnLogin_Click;

            var btnExit = htmlDoc.GetElementById("btnExit");
            if (btnExit != null)
                btnExit.Click += btnExit_Click;

            var inputBtn = htmlDoc.GetElementById("btnImport");
            if (inputBtn != null)
                inputBtn.Click += btnInput_Click;
        }

        void btnInput_Click(object sender, HtmlElementEventArgs e) {
            using (var fdialog = new OpenFileDialog { Filter = "数据文件|*.zip", Multiselect = true }) {
                if (fdialog.ShowDialog() != System.Windows.Forms.DialogResult.OK) return;
                if (fdialog.FileNames.Length == 0) return;
                // Keys are upper-cased GUIDs, so GUID case does not matter; if two chosen files
                // share a GUID, only the first is kept.
                var addList = new Dictionary<string, UnZipWorkInfo>(fdialog.FileNames.Length);
                foreach (var fspath in fdialog.FileNames) {
                    var path = fspath;
                    var addKi = DataSource.GetDataFromZipFile(path);
                    addKi.Value.FileName = path;
                    if (!addList.ContainsKey(addKi.Value.IdentityInfo.Guid.ToUpper())) addList.Add(addKi.Value.IdentityInfo.Guid.ToUpper(), addKi.Value);
                }
                if (!Directory.Exists(DataSource.DossierSourceFilePath))
                    Directory.CreateDirectory(DataSource.DossierSourceFilePath);
                // Every file under the source folder, in any subfolder, is opened, but only those
                // whose lower-cased extension is in ZipFileFilter.
                var zipList = Directory.GetFileSystemEntries(DataSource.DossierSourceFilePath, "*", SearchOption.AllDirectories);
                var ziplist1 = zipList.Where(i => DataSource.ZipFileFilter.Contains(Path.GetExtension(i).ToLower())).ToList();
                var existsList = new Dictionary<string, UnZipWorkInfo>(ziplist1.Count);
                foreach (var fspath in ziplist1) {
                    var path = fspath;
                    var addKi = DataSource.GetDataFromZipFile(path);
                    addKi.Value.FileName = path;
                    if (!existsList.ContainsKey(addKi.Value.IdentityInfo.Guid.ToUpper())) existsList.Add(addKi.Value.IdentityInfo.Guid.ToUpper(), addKi.Value);
                }

                // The join on the GUID key yields only the chosen packages that already exist, and
                // it gives their paths.
                var query = from s in addList
                            join exi in existsList on s.Key equals exi.Key
                            select new { FileName = s.Value.FileName, Guid = s.Key, WorkInfo = s.Value };

                dynamic ssource = null;

                if (query.FirstOrDefault() != null) {
                    if (ModuleBaseUserControl.ShowQuestion("已有重复数据，是否全部覆盖更新？", "操作提示") == DialogResult.Yes) {
                        foreach (var i in query) {
                            // Overwriting removes both the stored zip and the extracted folder
                            // named after the GUID under DossierFilePath.
                            File.Delete(existsList[i.Guid].FileName);
                            var rootpath = Path.Combine(DataSource.DossierFilePath, i.Guid);
                            if (Directory.Exists(rootpath)) {
                                Directory.Delete(rootpath, true);
                            }
                        }
                        ssource = from i in addList select new { FileName = i.Value.FileName, Guid = i.Key, WorkInfo = i.Value };
                    } else {
                        // Declining the overwrite drops every duplicate GUID and imports only the
                        // new packages.
                        var exists = addList.Where(p => query.FirstOrDefault(i => i.Guid == p.Key) == null);
                        ssource = from p in exists select new { FileName = p.Value.FileName, Guid = p.Key, WorkInfo = p.Value };
                    }
                } else {
                    ssource = from i in addList select new { FileName = i.Value.FileName, Guid = i.Key, WorkInfo = i.Value };
                }
                var isSuccess = 0; var dateCount = 0;
                try {
                    foreach (var i in ssource) {
                        // Expired packages are counted and skipped, and only the rest are copied.
                        // isSuccess is counted before the copy, so a copy that throws still leaves
                        // it counted, and the finally block closes the splash.
                        if (i.WorkInfo.IdentityInfo.ValidDatetime < DateTime.Now) {
                            dateCount ++;
                            continue;
                        } else isSuccess ++;
                        StaticHelper.ShowSplashForm(this, "正在导入" + Path.GetFileName(i.FileName) + "文件，请稍后……", "导入文件");
                        // The copy is named by the GUID plus the original extension, so a package
                        // with GUID AB12 and extension .zip becomes AB12.zip.
                        File.Copy(i.FileName, Path.Combine(DataSource.DossierSourceFilePath, i.Guid + Path.GetExtension(i.FileName)));
                    }
                } finally {
                    StaticHelper.CloseSplashForm();
                }
                // For example, with isSuccess 2 and dateCount 1, the message reports 2 imported
                // and then, on a new line, 1 expired package not imported; with isSuccess 0, only
                // the "nothing imported" text plus any expiry line is shown.
                ModuleBaseUserControl.ShowInfomation(isSuccess > 0
                                                         ? string.Format("成功导入【{0}】条数据。{1}", isSuccess, dateCount == 0 ? string.Empty : string.Format("{1}【{0}】个超期数据未导入。", dateCount, Environment.NewLine))
                                                         : "未导入任何数据。" + (dateCount == 0 ? string.Empty : string.Format("{1}【{0}】个超期数据未导入。", dateCount, Environment.NewLine))
                    );

            }
        }

        void btnExit_Click(object sender, HtmlElementEventArgs e) {
            Close();
        }

        private void FrmWebBrowerLogin_Load(object sender, EventArgs e) {
            webBrowser1.ScriptErrorsSuppressed = true;
            var url = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Login", "Login.htm");
            webBrowser1.Url = new Uri(url);
        }


        private void btnLogin_Click(object sender, HtmlElementEventArgs e) {
            // Login stops before reading any input when the Adobe check fails.
            if (!EnvironmentDetection.DetectionAdobeInstall()) {
                ModuleBaseUserControl.ShowError("缺少必要的Adobe软件，请安装后重试。");
            } else {
                var htmlDoc = webBrowser1.Document;
                // The input values are read through the dynamic DOM elements. The user name is
                // trimmed when passed on, but the password is not.
                dynamic userNameInput = htmlDoc.GetElementById("userName_Login").DomElement;
                dynamic passwordInput = htmlDoc.GetElementById("password_Login").DomElement;
                string uname = userNameInput.value,
                        upwd = passwordInput.value;

                if (string.IsNullOrWhiteSpace(uname)) {
                    ModuleBaseUserControl.ShowError("用户名不能为空。");
                    return;
                }
                if (string.IsNullOrWhiteSpace(upwd)) {
                    ModuleBaseUserControl.ShowError("密码不能为空。");
                    return;
                }
                // Any earlier collection form is disposed before a new one is made, so only one is
                // held in _collection.
                if (_collection != null) {
                    _collection.Dispose();
                    _collection = null;
                }
                _collection = new FrmCaseCollection();
                // Removing the handler before adding it keeps it from being subscribed twice.
                _collection.FormClosed -= collection_FormClosed;
                _collection.FormClosed += collection_FormClosed;
                // The login form is hidden rather than closed; collection_FormClosed closes it
                // once the collection window closes.
                Hide();
                _collection.Show(uname.Trim(), upwd);
            }
        }

        private void collection_FormClosed(object sender, FormClosedEventArgs e) {
            // The unzip-work singleton is disposed before this form closes.
            FrmUnzipFileWorkLst.GetInstance().Dispose();
            Close();
        }

        private FrmCaseCollection _collection;
    }
}
