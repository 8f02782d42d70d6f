/*
 * Integration tests for the dossier-reading client. They build password-protected case packages on
 * disk and import them into the package store. They open the login, case list and unpack windows,
 * and exercise the zip helper, PDF watermarking, the splash form, the background pipeline,
 * registry detection and tree-list helpers. Modal dialogs would block the test thread, so Answer
 * replies to them from a pool thread while WaitUntil pumps the message loop. The store lives at
 * fixed DataSource paths that every test shares, so each test instance clears it in the
 * constructor and again in Dispose.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using ICSharpCode.SharpZipLib.Zip;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Microsoft.Win32;
using RenleRix.Common.Serialize;
using RenleRix.Dossier.Client.ExternalEntity.LawerReadDigitalDossier;
using RenleRix.LawyerReadDigitalDossier.Client;
using RenleRix.LawyerReadDigitalDossier.Client.CommonLib;
using RenleRix.LawyerReadDigitalDossier.Client.Pipeline;
using Xunit;
using Program = RenleRix.LawyerReadDigitalDossier.Client.Program;

namespace RenleRix.Tests
{
    /// <summary>
    /// The program. The packages are made here, unexpired and expired.
    /// </summary>
    [Collection("WinForms")]
    public class ProgramTests : IDisposable
    {
        /// <summary>
        /// A temporary folder for each test. xUnit builds a new instance for every test, so
        /// packages and zips made in one test never collide with another test's.
        /// </summary>
        private readonly string _work;

        public ProgramTests()
        {
            _work = Path.Combine(Path.GetTempPath(), "dossier-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_work);
            // The store may still hold leftovers from a failed earlier run, so it is emptied
            // before the test as well as after it.
            ClearStore();
        }

        public void Dispose()
        {
            ClearStore();
            Directory.Delete(_work, true);
            // ZipFolderAndUnzipBackWithPassword builds a relative folder, named like the work
            // folder, in the current directory; it is removed here too.
            if (Directory.Exists(Path.GetFileName(_work))) Directory.Delete(Path.GetFileName(_work), true);
        }

        private static void ClearStore()
        {
            // Both the stored-package folder and the unpacked-dossier folder are removed whole, so
            // each test starts with an empty store.
            if (Directory.Exists(DataSource.DossierSourceFilePath)) Directory.Delete(DataSource.DossierSourceFilePath, true);
            if (Directory.Exists(DataSource.DossierFilePath)) Directory.Delete(DataSource.DossierFilePath, true);
        }

        /// <summary>
        /// A package: a zip holding IDENTITY.dat (the identity as XML, in clear) and the dossier files, encrypted with the password.
        /// </summary>
        private string MakePackage(string guid, int validDays, string user = "lawyer", string password = "pw")
        {
            // Validity is relative to now: validDays -1 gives a package that has already expired,
            // 2 a current one. BMSAH and Name are derived from the GUID so that assertions can
            // tell cases apart.
            var identity = new LawerReadIdentityInfo
            {
                Guid = guid, ValidDatetime = DateTime.Now.AddDays(validDays), UserName = user, Password = password,
                BMSAH = "BM-" + guid, Name = "案件" + guid
            };
            var path = Path.Combine(_work, guid + "-in.zip");
            string error;
            // Two helpers open the same path in turn, and the second adds to the zip the first one
            // created. The result holds three entries: the identity, 起诉书.txt in the 卷宗 folder, and
            // 证据.txt at the root.
            using (var zip = new SharpZipLibHelper(path))
                zip.ZipAddFile(Encoding.UTF8.GetBytes(SerializerCreator.CreateSerializer().SerializeObject(identity, Encoding.UTF8)), out error, "IDENTITY.dat");
            using (var zip = new SharpZipLibHelper(path, password))
            {
                zip.ZipAddFile(Encoding.UTF8.GetBytes("起诉书 " + guid), out error, "起诉书.txt", "卷宗");
                // The 2000-character entry gives 证据.txt a body of compressed bytes that
                // MakeBrokenPackage can damage.
                zip.ZipAddFile(Encoding.UTF8.GetBytes(new string('证', 2000)), out error, "证据.txt");
                // Only the last call's error is checked, because each call overwrites the same
                // error variable.
                Assert.Equal(string.Empty, error);
            }
            return path;
        }

        /// <summary>
        /// A package whose last dossier file has damaged data: its identity reads, its unpacking fails.
        /// </summary>
        private string MakeBrokenPackage(string guid, string user, string password)
        {
            var path = MakePackage(guid, 5, user, password);
            long offset, size;
            // The library supplies where the entry's local header starts and how many compressed
            // bytes follow it.
            using (var zip = new ZipFile(path))
            {
                var entry = zip.GetEntry("证据.txt");
                offset = entry.Offset;
                size = entry.CompressedSize;
            }
            var bytes = File.ReadAllBytes(path);
            // Skips the local file header: 30 fixed bytes, then the file name and the extra field,
            // whose lengths are the 16-bit values at header offsets 26 and 28. For a header at
            // offset 1000 with a 10-byte name and no extra field, the data starts at 1040.
            offset += 30 + BitConverter.ToUInt16(bytes, (int)offset + 26) + BitConverter.ToUInt16(bytes, (int)offset + 28);
            // Every compressed byte is XORed with the same mask. The headers and the central
            // directory stay intact, so the identity still reads, but unpacking the entry fails.
            for (long i = offset; i < offset + size; i++) bytes[i] ^= 0x5A;
            File.WriteAllBytes(path, bytes);
            return path;
        }

        /// <summary>
        /// What btnImport does after the file dialog, for files whose GUIDs are not stored yet.
        /// </summary>
        private static void Import(params string[] files)
        {
            // Creates the store if it is missing. File.Copy below throws if a package with the
            // same GUID is already stored, so callers pass only new GUIDs.
            Directory.CreateDirectory(DataSource.DossierSourceFilePath);
            foreach (var file in files)
            {
                var info = DataSource.GetDataFromZipFile(file).Value;
                // A package whose validity has already passed is skipped, not copied.
                if (info.IdentityInfo.ValidDatetime < DateTime.Now) continue;
                // Packages are stored under the GUID in upper case plus the original extension.
                // For example, package d1 becomes D1.zip, and its dossier later unpacks into a D1
                // folder.
                File.Copy(file, Path.Combine(DataSource.DossierSourceFilePath, info.IdentityInfo.Guid.ToUpper() + Path.GetExtension(file)));
            }
        }

        private static string[] Tree(string dir)
        {
            // Each line is the path relative to dir, then '=', then the file's text, and the lines
            // are sorted. Two folders compare equal only when they hold the same files with the
            // same contents.
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories)
                .Select(f => f.Substring(dir.Length) + "=" + File.ReadAllText(f)).OrderBy(s => s).ToArray();
        }

        /// <summary>
        /// Answers from another thread the modal dialogs the code opens (one would block the test): picks the files
        /// in the file dialog, answers the question captioned question, then closes the box captioned caption with
        /// result and gives its text (null if none came).
        /// </summary>
        private static Task<string> Answer(string caption, DialogResult result, string[] files = null, string question = null, DialogResult answer = DialogResult.None)
        {
            return Task.Run(() =>
            {
                // Polls for about ten seconds, 400 rounds of at least 25 ms each, then gives up
                // and returns null.
                for (int i = 0; i < 400; i++)
                {
                    Form[] forms = new Form[0];
                    // OpenForms is read from this pool thread while the UI thread opens and closes
                    // forms. If such a change breaks the enumeration, it throws
                    // InvalidOperationException and the round is simply retried.
                    try { forms = Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToArray(); }
                    catch (InvalidOperationException) { }
                    foreach (var box in forms)
                    {
                        // A form that has an Open button is taken to be the file dialog.
                        var open = box.Controls.OfType<Button>().FirstOrDefault(b => b.Text == "Open");
                        if (files != null && open != null)
                        {
                            // Several names are entered as one string of quoted paths separated by
                            // spaces.
                            var names = string.Join(" ", files.Select(f => "\"" + f + "\""));
                            // The controls are touched only through BeginInvoke, on the thread
                            // that owns the dialog.
                            box.BeginInvoke(new Action(() =>
                            {
                                // The file name box is the ComboBox of exactly that type, not a
                                // subclass, in DropDown style.
                                box.Controls.OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = names;
                                open.PerformClick();
                            }));
                            // Cleared so the files are entered only once, even if the dialog is
                            // still open in the next round.
                            files = null;
                        }
                        else if (box.Text == question || box.Text == caption)
                        {
                            // The message text is read from a private field named msgbox_text; if
                            // that field is absent, the caption is returned instead.
                            var text = box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                            var reply = box.Text == question ? answer : result;
                            box.BeginInvoke(new Action(() => box.DialogResult = reply));
                            // Only the box with the awaited caption ends the wait. Answering the
                            // question first lets the code under test go on to open that box.
                            if (box.Text == caption) return text == null ? box.Text : (string)text.GetValue(box);
                            // Cleared so that a later box with the question's caption is not
                            // answered with answer again.
                            question = null;
                            // Gives the answered box time to close, so it is not found again in
                            // the next round.
                            Thread.Sleep(200);
                        }
                    }
                    Thread.Sleep(25);
                }
                return null;
            });
        }

        private static void WaitUntil(Func<bool> done, int seconds = 20)
        {
            var until = DateTime.Now.AddSeconds(seconds);
            // Application.DoEvents runs pending UI messages, including BeginInvoke calls and timer
            // ticks, so work queued for this thread can finish while the test waits.
            while (!done() && DateTime.Now < until)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            // Checks once more after the deadline, so a timeout fails the test here.
            Assert.True(done());
        }

        private static T Find<T>(Control parent) where T : Control
        {
            foreach (Control c in parent.Controls)
            {
                // Search is depth first in Controls order, and a control is checked before its
                // children. The first match anywhere wins, so the order of the controls decides
                // which button a test clicks.
                var found = c as T ?? Find<T>(c);
                if (found != null) return found;
            }
            return null;
        }

        private static string[] Column(TreeList tree, string fieldName)
        {
            // A null fieldName reads the first column by index. Values are turned into strings so
            // rows can be compared with string arrays.
            return tree.Nodes.Select(n => Convert.ToString(fieldName == null ? n.GetValue(0) : n.GetValue(fieldName))).ToArray();
        }

        [Fact]
        public void StartOpensTheBorderlessLoginWindowAndCleansUpInTheBackground()
        {
            Directory.CreateDirectory(DataSource.DossierSourceFilePath);
            // An expired package is placed in the store as FF66.zip; the background cleanup
            // started by Main is expected to delete it.
            var expired = Path.Combine(DataSource.DossierSourceFilePath, "FF66.zip");
            File.Copy(MakePackage("ff66", -1), expired);
            Form login = null;
            string culture = null;
            Thread main = null;
            // Idle fires on the thread whose message loop goes idle. Recording only on main
            // captures the cultures Main set for its own UI thread.
            EventHandler idle = (s, e) =>
            {
                if (Thread.CurrentThread == main) culture = Thread.CurrentThread.CurrentUICulture.Name + " " + Thread.CurrentThread.CurrentCulture.Name;
            };
            Application.Idle += idle;
            // Main is private and static, so it is reached by reflection. It runs on its own STA
            // thread, as WinForms needs, which keeps the test thread free to look for its window.
            main = new Thread(() => typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null));
            main.SetApartmentState(ApartmentState.STA);
            main.Start();
            // Waits up to about ten seconds for the login form to become visible. The enumeration
            // can still throw when the other thread changes the form list; that is caught and
            // retried.
            for (int i = 0; i < 400 && login == null; i++)
            {
                Thread.Sleep(25);
                try { login = Application.OpenForms.Cast<Form>().ToArray().OfType<FrmWebBrowerLogin>().FirstOrDefault(f => f.Visible); }
                catch (InvalidOperationException) { }
            }
            Assert.NotNull(login);
            WaitUntil(() => culture != null);
            Application.Idle -= idle;
            Assert.Equal("zh-CN zh-CN", culture);
            Assert.Equal(FormBorderStyle.None, login.FormBorderStyle);
            Assert.Equal("律师阅卷", login.Text);
            // The login page file is expected next to the test binaries.
            Assert.True(File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Login", "Login.htm")));
            // The form belongs to main's thread, so it is closed there through BeginInvoke.
            // Closing it must let Main return, and Join waits up to ten seconds for that.
            login.BeginInvoke(new Action(login.Close));
            Assert.True(main.Join(10000));
            // Main's question box must not answer the UI exceptions of later tests
            Application.ThreadException -= (ThreadExceptionEventHandler)Delegate.CreateDelegate(typeof(ThreadExceptionEventHandler),
                typeof(Program).GetMethod("Application_ThreadException", BindingFlags.NonPublic | BindingFlags.Static));
            // The cleanup runs in the background and may finish after Main has returned, so its
            // effect is awaited rather than checked at once.
            WaitUntil(() => !File.Exists(expired));
        }

        [Fact]
        public void CaseListShowsTheLoginsCasesAndClosingItEndsTheProgram()
        {
            // Only a1 and a2 belong to user lawyer with password pw; b1 has another user and c1
            // another password.
            Import(MakePackage("a1", 2), MakePackage("a2", 2), MakePackage("b1", 2, "other", "pw"), MakePackage("c1", 2, "lawyer", "pw2"));
            // a3 is expired, so Import would skip it. It is copied straight into the store
            // instead, to check that the case list hides expired packages too.
            File.Copy(MakePackage("a3", -1), Path.Combine(DataSource.DossierSourceFilePath, "A3.zip"));
            using (var collection = new FrmCaseCollection())
            {
                collection.Show("lawyer", "pw");
                var tree = Find<TreeList>(collection);
                // The first column shows BMSAH and the second the case name. The list filters on
                // user, password and validity, which leaves a1 and a2.
                Assert.Equal(new[] { "BM-a1", "BM-a2" }, Column(tree, null));
                Assert.Equal("案件a2", tree.Nodes[1].GetValue(1));

                // A wrong password matches no case, so Show reports this in a box captioned 提示 and
                // empties the tree; the box is answered from another thread.
                var box = Answer("提示", DialogResult.OK);
                collection.Show("lawyer", "wrong");
                Assert.Equal("没有可阅读的案件。", box.Result);
                Assert.Empty(tree.Nodes);
            }

            var login = new FrmWebBrowerLogin();
            var list = new FrmCaseCollection();
            // The login's private collection_FormClosed handler is attached to the list by
            // reflection, so closing the list reaches the login.
            list.FormClosed += (FormClosedEventHandler)Delegate.CreateDelegate(typeof(FormClosedEventHandler), login, "collection_FormClosed");
            // Fetched before the run, so its disposal can be checked once the message loop ends.
            var unzip = FrmUnzipFileWorkLst.GetInstance();
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            // The timer fires inside the login's message loop, shows the list and closes it at
            // once. The attached handler then has to close the login, which ends Application.Run.
            timer.Tick += (s, e) =>
            {
                timer.Stop();
                list.Show("lawyer", "pw");
                list.Close();
            };
            timer.Start();
            Application.Run(login);
            timer.Dispose();
            // Closing the list closes the login and disposes the shared unpack window. GetInstance
            // then builds a new window, which is disposed again so later tests start clean.
            Assert.True(login.IsDisposed);
            Assert.True(unzip.IsDisposed);
            Assert.NotSame(unzip, FrmUnzipFileWorkLst.GetInstance());
            FrmUnzipFileWorkLst.GetInstance().Dispose();
        }

        [Fact]
        public void ChosenCasesAreUnpackedInTheBackgroundAndABrokenOneShowsItsError()
        {
            // d3 is the broken package: its identity reads, so it imports and is listed, but
            // unpacking it fails.
            Import(MakePackage("d1", 2), MakePackage("d2", 2), MakeBrokenPackage("d3", "lawyer", "pw"));
            using (var collection = new FrmCaseCollection())
            {
                collection.Show("lawyer", "pw");
                var tree = Find<TreeList>(collection);
                Assert.Equal(3, tree.Nodes.Count);
                // All three cases are checked, and the first SimpleButton found in the form starts
                // unpacking them.
                foreach (TreeListNode node in tree.Nodes) node.Checked = true;
                Find<SimpleButton>(collection).PerformClick();

                // The button has already shown the unpack window, and GetInstance returns that
                // same window.
                var unzip = FrmUnzipFileWorkLst.GetInstance();
                Assert.True(unzip.Visible);
                var rows = Find<TreeList>(unzip);
                Assert.Equal(new[] { "案件d1", "案件d2", "案件d3" }, Column(rows, "Name"));
                // Unpacking runs in the background, so each row's status is polled while the
                // message loop runs, until every row is either done or failed.
                WaitUntil(() => Column(rows, "UnZipType").All(t => t == "解压完成" || t == "错误"));
                Assert.Equal(new[] { "解压完成", "解压完成", "错误" }, Column(rows, "UnZipType"));
                // The good packages end at 3/3 while the broken one stays at 0/3. Only the failed
                // row carries an error message.
                Assert.Equal(new[] { "3/3", "3/3", "0/3" }, Column(rows, "PercentString"));
                Assert.Equal(new[] { "", "" }, Column(rows, "Errmsg").Take(2));
                Assert.NotEmpty(Column(rows, "Errmsg")[2]);
                // Each case unpacks under its upper-case GUID, and the folder of each entry, 卷宗
                // here, is kept.
                Assert.Equal("起诉书 d1", File.ReadAllText(Path.Combine(DataSource.DossierFilePath, "D1", "卷宗", "起诉书.txt")));
                Assert.True(File.Exists(Path.Combine(DataSource.DossierFilePath, "D2", "证据.txt")));

                // Closing only hides the unpack window. It stays alive until it is disposed, after
                // which GetInstance creates a new one.
                unzip.Close();
                Assert.False(unzip.Visible);
                Assert.False(unzip.IsDisposed);
                unzip.Dispose();
                Assert.NotSame(unzip, FrmUnzipFileWorkLst.GetInstance());
                FrmUnzipFileWorkLst.GetInstance().Dispose();
            }
        }

        [Fact]
        public void ImportStoresUnexpiredPackagesByGuidAndAsksBeforeOverwriting()
        {
            var fresh = MakePackage("aa11", 3);
            var expired = MakePackage("bb22", -1);
            // The pair's key is the GUID as written in the identity, in its original case; the
            // value carries the case fields and the identity.
            var pair = DataSource.GetDataFromZipFile(fresh);
            Assert.Equal("aa11", pair.Key);
            Assert.Equal("BM-aa11", pair.Value.BMSAH);
            Assert.Equal("案件aa11", pair.Value.Name);
            Assert.Equal("lawyer", pair.Value.IdentityInfo.UserName);
            Assert.Equal("pw", pair.Value.IdentityInfo.Password);

            var stored = Path.Combine(DataSource.DossierSourceFilePath, "AA11.zip");
            var unpacked = Path.Combine(DataSource.DossierFilePath, "AA11");
            // The import button's private click handler is invoked directly. It opens the file
            // dialog and then the result box, and Answer handles both.
            var import = typeof(FrmWebBrowerLogin).GetMethod("btnInput_Click", BindingFlags.NonPublic | BindingFlags.Instance);
            using (var login = new FrmWebBrowerLogin())
            {
                // The expired package is not stored and is counted separately in the message; the
                // fresh one is stored as AA11.zip.
                var box = Answer("提示", DialogResult.OK, new[] { fresh, expired });
                import.Invoke(login, new object[] { null, null });
                Assert.Equal("成功导入【1】条数据。" + Environment.NewLine + "【1】个超期数据未导入。", box.Result);
                Assert.Equal(new[] { "AA11.zip" }, Directory.GetFiles(DataSource.DossierSourceFilePath).Select(Path.GetFileName).ToArray());

                // An unpacked AA11 folder is created so the test can see whether overwriting
                // removes it.
                Directory.CreateDirectory(unpacked);
                // AA11 is already stored, so the import first asks in a box captioned 操作提示.
                // Answering No keeps the stored package and its unpacked folder, and only cc33 is
                // counted.
                box = Answer("提示", DialogResult.OK, new[] { fresh, MakePackage("cc33", 3) }, "操作提示", DialogResult.No);
                import.Invoke(login, new object[] { null, null });
                Assert.Equal("成功导入【1】条数据。", box.Result);
                Assert.True(File.Exists(Path.Combine(DataSource.DossierSourceFilePath, "CC33.zip")));
                Assert.True(Directory.Exists(unpacked));

                File.Delete(fresh);
                // A new aa11 package, valid for 9 days, replaces the old file at the same path.
                fresh = MakePackage("aa11", 9);
                // Answering Yes overwrites the stored package and deletes its unpacked folder. The
                // stored copy's validity of more than 8 days shows that the new package replaced
                // the 3-day one.
                box = Answer("提示", DialogResult.OK, new[] { fresh, expired }, "操作提示", DialogResult.Yes);
                import.Invoke(login, new object[] { null, null });
                Assert.Equal("成功导入【1】条数据。" + Environment.NewLine + "【1】个超期数据未导入。", box.Result);
                Assert.False(Directory.Exists(unpacked));
                Assert.True(DataSource.GetDataFromZipFile(stored).Value.IdentityInfo.ValidDatetime > DateTime.Now.AddDays(8));

                // When nothing is imported, the message opens with a different first line, still
                // followed by the expired count.
                box = Answer("提示", DialogResult.OK, new[] { expired });
                import.Invoke(login, new object[] { null, null });
                Assert.Equal("未导入任何数据。" + Environment.NewLine + "【1】个超期数据未导入。", box.Result);
            }
        }

        [Fact]
        public void PackageWithoutIdentityOrNotAZipIsRefusedAndLeftAsItWas()
        {
            var path = Path.Combine(_work, "none.zip");
            string error;
            // A valid zip with a single entry and no IDENTITY.dat.
            using (var zip = new SharpZipLibHelper(path))
                zip.ZipAddFile(new byte[] { 1 }, out error, "x.bin");
            // Without an identity entry, the package is refused with InvalidDataException.
            Assert.Throws<InvalidDataException>(() => DataSource.GetDataFromZipFile(path));
            // a damaged file picked for import fails in the zip library and stays as it was
            var damaged = Path.Combine(_work, "bad.zip");
            File.WriteAllText(damaged, "not a zip, 20 bytes.");
            Assert.ThrowsAny<Exception>(() => DataSource.GetDataFromZipFile(damaged));
            Assert.Equal("not a zip, 20 bytes.", File.ReadAllText(damaged));
        }

        [Fact]
        public void ClearUnvalidDossierRemovesExpiredPackagesAndOrphanFolders()
        {
            Import(MakePackage("cc33", 2));
            Directory.CreateDirectory(DataSource.DossierSourceFilePath);
            // DD44 is expired and is copied in directly, because Import would skip it.
            File.Copy(MakePackage("dd44", -2), Path.Combine(DataSource.DossierSourceFilePath, "DD44.zip"));
            // Unpacked folders for a valid package, for an expired one, and for one that has no
            // package at all.
            foreach (var g in new[] { "CC33", "DD44", "EE55" })
                Directory.CreateDirectory(Path.Combine(DataSource.DossierFilePath, g));

            DataSource.ClearUnvalidDossier();

            // Cleanup deletes the expired package and the unpacked folders without a current
            // package, here DD44 and EE55, leaving only CC33 in both places.
            Assert.Equal(new[] { "CC33.zip" }, Directory.GetFiles(DataSource.DossierSourceFilePath).Select(Path.GetFileName).ToArray());
            Assert.Equal(new[] { "CC33" }, Directory.GetDirectories(DataSource.DossierFilePath).Select(Path.GetFileName).ToArray());
        }

        [Fact]
        public void UiThreadExceptionAsksWhetherToExit()
        {
            var handler = typeof(Program).GetMethod("Application_ThreadException", BindingFlags.NonPublic | BindingFlags.Static);
            // The handler shows a box captioned 错误 whose text starts with the question and then
            // the exception message. It is answered No, so the test process keeps running.
            var box = Answer("错误", DialogResult.No);
            handler.Invoke(null, new object[] { null, new ThreadExceptionEventArgs(new InvalidOperationException("界面异常")) });
            Assert.StartsWith("系统出现无法处理的线程异常，是否退出？" + Environment.NewLine + "界面异常", box.Result);
        }

        [Fact]
        public void ZipFolderAndUnzipBackWithPassword()
        {
            // a relative root, whose name recurs in a subfolder's name
            var src = Path.GetFileName(_work);
            // With a work folder named dossier-abc, the tree becomes
            // dossier-abc/subdossier-abc/deep.
            var sub = "sub" + src;
            Directory.CreateDirectory(Path.Combine(src, sub, "deep"));
            File.WriteAllText(Path.Combine(src, "a.txt"), "甲");
            File.WriteAllText(Path.Combine(src, sub, "b.txt"), "乙");
            File.WriteAllText(Path.Combine(src, sub, "deep", "c.txt"), "丙");
            var zipPath = Path.Combine(_work, "dir.zip");
            string error;
            using (var zip = new SharpZipLibHelper(zipPath, "secret"))
            {
                // Files are stored under the prefix root, so a.txt becomes root/a.txt. Count is 3,
                // one for each file; the folders add nothing.
                Assert.True(zip.ZipDirectory(src, out error, "root"));
                Assert.Equal(string.Empty, error);
                Assert.Equal(3, zip.Count);
            }

            var back = Path.Combine(_work, "back");
            using (var zip = new SharpZipLibHelper(zipPath, "secret"))
            {
                // Extracts with the password into back, overwriting existing files; the relative
                // structure under root must come back unchanged.
                zip.UnZip(zipPath, back, "secret", true);
                var names = new List<string>();
                // Entry names use forward slashes whatever the platform's separator is.
                zip.LoopFile((entry, stream) => names.Add(entry.Name));
                Assert.Contains("root/" + sub + "/deep/c.txt", names);
                // the helper stays usable after a scan
                var found = new MemoryStream();
                zip.FindFile(found, entry => entry.Name == "root/" + sub + "/b.txt");
                Assert.Equal("乙", Encoding.UTF8.GetString(found.ToArray()));
                Assert.True(zip.ZipAddFile(new byte[] { 1 }, out error, "d.bin"));
                Assert.Equal(4, zip.Count);
            }
            // Both sides must hold the same relative paths with the same texts, since Tree adds
            // each file's content to its path.
            Assert.Equal(Tree(src), Tree(Path.Combine(back, "root")));
            using (var zip = new SharpZipLibHelper(zipPath))
                Assert.ThrowsAny<Exception>(() => zip.UnZip(zipPath, Path.Combine(_work, "bad"), "wrong", true));
        }

        [Fact]
        public void AsyncZipReportsProgressAndStopsWhenTold()
        {
            var src = Path.Combine(_work, "tree");
            // Two subfolders with two files each give a total of 4.
            foreach (var sub in new[] { "a", "b" })
            {
                Directory.CreateDirectory(Path.Combine(src, sub));
                for (int i = 0; i < 2; i++) File.WriteAllText(Path.Combine(src, sub, i + ".txt"), sub + i);
            }
            var seen = new List<string>();
            using (var ended = new ManualResetEventSlim())
            using (var zip = new SharpZipLibHelper(Path.Combine(_work, "async.zip")))
            {
                // The callback runs for each file with its index and the total. Setting IsContinue
                // to false on the first file stops zipping, and the stop is reported once more, as
                // an exception at the same index.
                zip.ZipDirectoryBeginInvoke(src, (z, args) =>
                {
                    seen.Add(args.Index + "/" + args.Count + (args.Exception == null ? "" : " " + args.Exception.Message));
                    if (args.Index == 1) args.IsContinue = false;
                    // The callback runs off the test thread, so the end is signalled through an
                    // event.
                    if (args.Exception != null) ended.Set();
                });
                Assert.True(ended.Wait(10000));
                Thread.Sleep(300); // a cancel in one subfolder also stops the folders after it
                // Only the first of four files was added: one progress report, then the abort
                // reported at 1/4, and Count 1.
                Assert.Equal(new[] { "1/4", "1/4 压缩被中止。" }, seen);
                Assert.Equal(1, zip.Count);
            }
            // A null callback is refused at once with ArgumentNullException, not reported later
            // through the callback.
            Assert.Throws<ArgumentNullException>(() => new SharpZipLibHelper(Path.Combine(_work, "n.zip")).ZipDirectoryBeginInvoke(src, null));
            // BlockingCollection carries the report from the background thread, and TryTake waits
            // up to ten seconds for it.
            var missing = new BlockingCollection<ZipProcessArgs>();
            using (var zip = new SharpZipLibHelper(Path.Combine(_work, "missing.zip")))
            {
                zip.ZipDirectoryBeginInvoke(Path.Combine(_work, "none"), (z, args) => missing.Add(args));
                ZipProcessArgs failed;
                Assert.True(missing.TryTake(out failed, 10000));
                // A missing folder is reported through the callback rather than thrown, with
                // IsContinue already false.
                Assert.IsType<DirectoryNotFoundException>(failed.Exception);
                Assert.False(failed.IsContinue);
            }
        }

        [Fact]
        public void UnzipSkipsEntriesPointingOutsideTheTarget()
        {
            var zipPath = Path.Combine(_work, "evil.zip");
            // ZipOutputStream writes entry names as given, so one entry points one folder above
            // the target.
            using (var output = new ZipOutputStream(File.Create(zipPath)))
            {
                foreach (var name in new[] { "../evil.txt", "ok/good.txt" })
                {
                    output.PutNextEntry(new ZipEntry(name));
                    var data = Encoding.UTF8.GetBytes(name);
                    output.Write(data, 0, data.Length);
                }
            }
            var target = Path.Combine(_work, "target");
            using (var zip = new SharpZipLibHelper(zipPath))
                zip.UnZip(zipPath, target, null, false);
            Assert.True(File.Exists(Path.Combine(target, "ok", "good.txt")));
            Assert.False(File.Exists(Path.Combine(_work, "evil.txt")));
        }

        [Fact]
        public void WatermarkStampsEveryPageAndKeepsThePageCount()
        {
            const string font = @"C:\WINDOWS\Fonts\SIMFANG.TTF";
            var pdf = Path.Combine(_work, "doc.pdf");
            using (var fs = new FileStream(pdf, FileMode.Create))
            {
                var document = new Document(PageSize.A4);
                PdfWriter.GetInstance(document, fs);
                document.Open();
                document.Add(new Paragraph("page 1"));
                document.NewPage();
                document.Add(new Paragraph("page 2"));
                document.Close();
            }
            byte[] stamped;
            string error;
            // Before the font exists both overloads fail: the path overload returns false, and the
            // byte overload also fills error.
            Assert.False(File.Exists(font));
            Assert.False(StaticHelper.SetWatermark(pdf, "律师阅卷", 60, true));
            Assert.False(new StaticHelper().SetWatermark(File.ReadAllBytes(pdf), "阅卷", out stamped, out error));
            Assert.NotEmpty(error);
            // A TrueType font from the Debian package fonts-dejavu-core stands in for SIMFANG.TTF. Mono checks
            // the name as given (a file in the working directory) and, under MONO_IOMAP, opens it as C:/WINDOWS/Fonts.
            const string dejavu = "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf";
            Directory.CreateDirectory(Path.Combine("C:", "WINDOWS", "Fonts"));
            File.Copy(dejavu, Path.Combine("C:", "WINDOWS", "Fonts", "SIMFANG.TTF"), true);
            File.Copy(dejavu, "SIMFANG.tmp", true);
            File.Move("SIMFANG.tmp", font);
            try
            {
                Assert.True(StaticHelper.SetWatermark(pdf, "律师阅卷", 60, true));
                // Opening with FileShare.None succeeds only if stamping closed every handle to the
                // file.
                new FileStream(pdf, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose(); // no handle left open
                Assert.True(new StaticHelper().SetWatermark(File.ReadAllBytes(pdf), "阅卷", out stamped, out error), error);
            }
            finally
            {
                // Both copies of the font are removed even when an assertion fails, so later tests
                // see no font.
                File.Delete(font);
                Directory.Delete("C:", true);
            }
            // The file stamped in place and the byte output are checked in the same way.
            foreach (var bytes in new[] { File.ReadAllBytes(pdf), stamped })
            {
                var reader = new PdfReader(bytes);
                Assert.Equal(2, reader.NumberOfPages);
                for (int page = 1; page <= 2; page++)
                {
                    var content = Encoding.ASCII.GetString(reader.GetPageContent(page));
                    // In PDF content streams, BT begins a text object and Tj shows a string. The
                    // last text object on each page must draw text, which is where the watermark
                    // lands.
                    Assert.Contains("Tj", content.Substring(content.LastIndexOf("BT")));
                    var fonts = reader.GetPageN(page).GetAsDict(PdfName.Resources).GetAsDict(PdfName.Font);
                    // The page fonts must include the DejaVu font, which shows that the watermark
                    // used the file at the expected font path.
                    Assert.Contains(fonts.Keys.Cast<PdfName>(), k => fonts.GetAsDict(k).Get(PdfName.Basefont).ToString().Contains("DejaVuSans"));
                }
                reader.Close();
            }
        }

        [Fact]
        public void SplashShowsOnceAndCloses()
        {
            StaticHelper.ShowSplashForm(null, "正在导入文件，请稍后……", "导入文件");
            // A second call while the splash is showing opens no further form and keeps the first
            // caption.
            StaticHelper.ShowSplashForm(null, "第二次", "导入文件");
            Assert.True(SCFBaseLib.ProgressForm.IsSplashFormVisible);
            Assert.Single(Application.OpenForms.Cast<Form>().Where(f => f is SCFBaseLib.ProgressForm));
            Assert.Equal("导入文件", Application.OpenForms.Cast<Form>().OfType<SCFBaseLib.ProgressForm>().Single().Text);
            StaticHelper.CloseSplashForm();
            Assert.False(SCFBaseLib.ProgressForm.IsSplashFormVisible);
            // Closing again when no splash is open must not throw.
            StaticHelper.CloseSplashForm();
        }

        [Fact]
        public void PipelineRunsTwoStagesWithinTheirLimits()
        {
            var done = new ConcurrentBag<int>();
            int running1 = 0, running2 = 0, max1 = 0, max2 = 0;
            using (var all = new CountdownEvent(6))
            {
                // Every item starts as p * 10; the first stage adds 1 and the second adds 2. Item
                // 1 goes 10, 11, 13, and so on up to 63 for item 6.
                var worker = new PipelineBackgroundWorker<int, int>(PipelineWorkCompleteMode.DisorderBeginInvoke, 1, (w, p) => p * 10,
                    (w, a) => { done.Add(a.UserToken); all.Signal(); }, (w, a) => { });
                // Start throws NullReferenceException without a StartInitExceptionEvent handler,
                // so an empty handler is attached.
                worker.StartInitExceptionEvent += (s, e) => { };
                // max1 and max2 must end at exactly these first arguments, 2 for this stage and 1
                // for the next.
                worker.AddWorkDelegate(2, (w, a) => Stage(ref running1, ref max1, () => a.UserToken += 1));
                worker.AddWorkDelegate(1, (w, a) => Stage(ref running2, ref max2, () => a.UserToken += 2));
                // Work can be added only after Start, and stages only before it.
                Assert.Throws<InvalidOperationException>(() => worker.AddWork(1));
                worker.Start();
                Assert.Throws<InvalidOperationException>(() => worker.AddWorkDelegate(1, (w, a) => { }));
                // a second handler of the first stage's completion
                var list = typeof(PipelineBackgroundWorker<int, int>).GetProperty("PopelineWorkLinkedList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(worker);
                var first = ((System.Collections.IList)list.GetType().GetProperty("PopelineWorkLinkedListItemCollection").GetValue(list))[0];
                int firstDone = 0;
                first.GetType().GetEvent("OneWorkComplete").AddEventHandler(first, new EventHandler((s, e) => Interlocked.Increment(ref firstDone)));
                for (int i = 1; i <= 6; i++) worker.AddWork(i);
                // All six completions are awaited first. The extra handler's count is then polled,
                // since it may lag behind the completion callback.
                Assert.True(all.Wait(20000));
                WaitUntil(() => firstDone == 6);
                worker.Dispose();
            }
            Assert.Equal(new[] { 13, 23, 33, 43, 53, 63 }, done.OrderBy(i => i).ToArray());
            Assert.Equal(2, max1);
            Assert.Equal(1, max2);
        }

        private static void Stage(ref int running, ref int max, Action work)
        {
            var now = Interlocked.Increment(ref running);
            int seen;
            // A lock-free maximum: max is raised to now unless another thread has already stored a
            // value at least as large. A lost CompareExchange race retries with the fresh value.
            while ((seen = max) < now && Interlocked.CompareExchange(ref max, now, seen) != seen) { }
            // The 60 ms pause keeps items in the stage long enough for concurrent ones to overlap
            // and show up in the count.
            Thread.Sleep(60);
            work();
            Interlocked.Decrement(ref running);
        }

        [Fact]
        public void PipelineReportsFailuresAndRestartsAFailedTask()
        {
            var failures = new BlockingCollection<AbstractPipelineExceptionDelegateArgs<string>>();
            var completed = new BlockingCollection<string>();
            var startFailures = new BlockingCollection<PipelineWorkStartInitExceptionEventArgs<string>>();
            int tries = 0;
            // The start function throws for "bad", and the single stage throws on its first run
            // only, so the first job fails once and then succeeds.
            var worker = new PipelineBackgroundWorker<string, string>(PipelineWorkCompleteMode.DisorderBeginInvoke, 2,
                (w, p) => { if (p == "bad") throw new InvalidOperationException("无法开始"); return p; },
                (w, a) => completed.Add(a.UserToken), (w, a) => failures.Add(a));
            worker.StartInitExceptionEvent += (s, e) => startFailures.Add(e);
            worker.AddWorkDelegate(0, (w, a) => { if (Interlocked.Increment(ref tries) == 1) throw new IOException("第一次失败"); });
            worker.Start();

            worker.AddWork("job");
            AbstractPipelineExceptionDelegateArgs<string> failed;
            // The failure arrives through the exception callback with the job's token and the one
            // stage error.
            Assert.True(failures.TryTake(out failed, 10000));
            Assert.Equal("job", failed.UserToken);
            Assert.Equal("第一次失败", failed.Errors.Single().Message);
            // Passing the failure arguments back to AddWork runs the failed job again; this time
            // the stage succeeds and the job completes.
            worker.AddWork(failed);
            string done;
            Assert.True(completed.TryTake(out done, 10000));
            Assert.Equal("job", done);
            // The same failure arguments cannot be submitted again once the job has been retried.
            Assert.Throws<ArgumentException>(() => worker.AddWork(failed));

            worker.AddWork("bad");
            PipelineWorkStartInitExceptionEventArgs<string> startFailure;
            // An exception in the start function is reported through StartInitExceptionEvent,
            // along with the original parameter.
            Assert.True(startFailures.TryTake(out startFailure, 10000));
            Assert.Equal("bad", startFailure.Parameter);
            Assert.Equal("无法开始", startFailure.Exception.Message);
            worker.Dispose();
            // A second constructor argument of 0 is out of range.
            Assert.Throws<ArgumentOutOfRangeException>(() => new PipelineBackgroundWorker<string, string>(PipelineWorkCompleteMode.DisorderBeginInvoke, 0,
                (w, p) => p, (w, a) => { }, (w, a) => { }));
        }

        [Fact]
        public void PipelineWithoutStagesCompletesFromTheStartAlone()
        {
            var completed = new BlockingCollection<int>();
            var worker = new PipelineBackgroundWorker<int, int>(PipelineWorkCompleteMode.DisorderBeginInvoke, 2, (w, p) => p + 1,
                (w, a) => completed.Add(a.UserToken), (w, a) => { });
            // Start needs a StartInitExceptionEvent handler; without one it throws
            // NullReferenceException.
            Assert.Throws<NullReferenceException>(() => worker.Start());
            worker.StartInitExceptionEvent += (s, e) => { };
            worker.Start();
            for (int i = 0; i < 5; i++) worker.AddWork(i);
            var results = new List<int>();
            int r;
            while (results.Count < 5 && completed.TryTake(out r, 10000)) results.Add(r);
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, results.OrderBy(i => i).ToArray());
            worker.Dispose();
            // AddWork after Dispose returns without throwing.
            worker.AddWork(9);
        }

        // the login's first rule
        [Fact]
        public void AdobeReaderIsDetectedFromTheInstallerProductKey()
        {
            const string products = @"SOFTWARE\Classes\Installer\Products";
            // The first key is named by a fixed product code, the second by an arbitrary name.
            const string code = products + @"\68AB67CA250200007706000000000040";
            const string other = products + @"\TESTREADER";
            try
            {
                Assert.False(EnvironmentDetection.DetectionAdobeInstall());
                using (var key = Registry.LocalMachine.CreateSubKey(code)) key.SetValue("ProductName", "Adobe Reader 9");
                // A ProductName under the product code key is not enough; a Version value must be
                // present as well.
                Assert.False(EnvironmentDetection.DetectionAdobeInstall());
                using (var key = Registry.LocalMachine.CreateSubKey(code)) key.SetValue("Version", 1);
                Assert.True(EnvironmentDetection.DetectionAdobeInstall());
                Registry.LocalMachine.DeleteSubKeyTree(code);
                using (var key = Registry.LocalMachine.CreateSubKey(other)) { key.SetValue("ProductName", "adobe reader XI"); key.SetValue("Version", 1); }
                // Under another key the name must match with its exact capitalization, so a
                // lower-case variant is not detected.
                Assert.False(EnvironmentDetection.DetectionAdobeInstall());
                using (var key = Registry.LocalMachine.CreateSubKey(other)) key.SetValue("ProductName", "Adobe Reader XI");
                // The correctly cased name under the arbitrary key is detected, so detection is
                // not tied to the product code.
                Assert.True(EnvironmentDetection.DetectionAdobeInstall());
            }
            finally
            {
                // Removes the test keys even when an assertion fails.
                foreach (var k in new[] { code, other })
                    if (Registry.LocalMachine.OpenSubKey(k) != null) Registry.LocalMachine.DeleteSubKeyTree(k);
            }
        }

        [Fact]
        public void TreeListNodeLoopExtendFindsLastDescendantAndPreviousNode()
        {
            using (var tree = new TreeList())
            {
                tree.Columns.Add();
                var root1 = tree.AppendNode(new object[] { "1" }, null);
                var c1 = tree.AppendNode(new object[] { "1.1" }, root1);
                var g1 = tree.AppendNode(new object[] { "1.1.1" }, c1);
                var g2 = tree.AppendNode(new object[] { "1.1.2" }, c1);
                var c2 = tree.AppendNode(new object[] { "1.2" }, root1);
                var root2 = tree.AppendNode(new object[] { "2" }, null);

                // ChildLastNode gives the node's last child: c2 for root1 and g2 for c1. A node
                // without children gives itself.
                Assert.Same(c2, root1.ChildLastNode());
                Assert.Same(g2, c1.ChildLastNode());
                Assert.Same(root2, root2.ChildLastNode());
                // Both extensions accept a null node and return null.
                Assert.Null(((TreeListNode)null).ChildLastNode());

                // CurrentLevelBeforeNode gives the previous sibling under the same parent,
                // top-level nodes included; a first child has none.
                Assert.Null(root1.CurrentLevelBeforeNode());
                Assert.Same(root1, root2.CurrentLevelBeforeNode());
                Assert.Same(c1, c2.CurrentLevelBeforeNode());
                Assert.Same(g1, g2.CurrentLevelBeforeNode());
                Assert.Null(g1.CurrentLevelBeforeNode());
                Assert.Null(((TreeListNode)null).CurrentLevelBeforeNode());
            }
        }
    }
}
