/*
 * Wraps a SharpZipLib ZipFile that stays open on a read-write FileStream for the helper's
 * lifetime. The helper adds files, byte arrays, streams and whole folders to that archive and
 * reads its entries back. Every add goes through the Stream overload of ZipAddFile, which wraps
 * the single entry in its own BeginUpdate/CommitUpdate, so each file is committed on its own.
 * LoopFile and FindFile rewind the same FileStream and walk it with a ZipInputStream that uses the
 * stored password. UnZip opens any archive by path and skips entries that resolve outside the
 * target folder. Dispose closes the ZipFile before the stream beneath it.
 */
using System;
using System.Linq;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using System.Windows.Forms;
using System.Security.Cryptography;

namespace RenleRix.LawyerReadDigitalDossier.Client.CommonLib
{
    public class SharpZipLibHelper : IDisposable
    {
        /// <summary>
        /// Shared by the ZipFile for updates and by the ZipInputStream readers, which seek it back
        /// to the start before reading.
        /// </summary>
        private FileStream zipFileStream;
        private ZipFile zipFile;

        /// <summary>
        /// Gives 0 after Dispose, because Dispose sets zipFile to null.
        /// </summary>
        public long Count
        {
            get { return zipFile == null ? 0 : zipFile.Count; }
        }

        /// <summary>
        /// Kept separately because each new ZipInputStream needs the password set again.
        /// </summary>
        private string _password;

        /// <summary>
        /// Opens the archive at zipFilePath, creating it when absent. An existing file that fails
        /// to open as a zip is deleted and replaced by an empty archive, so its old contents are
        /// lost.
        /// </summary>
        public SharpZipLibHelper(string zipFilePath, string password = "")
        {
            if (!File.Exists(zipFilePath))
            {
                zipFileStream = File.Open(zipFilePath, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
                zipFile = ZipFile.Create(zipFileStream);
            }
            else
            {
                zipFileStream = File.Open(zipFilePath, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);
                try
                {
                    zipFile = new ZipFile(zipFileStream);
                }
                catch (ZipException)
                {
                    // The failed stream must be released before File.Delete can remove the file.
                    zipFileStream.Close();
                    zipFileStream.Dispose();
                    File.Delete(zipFilePath);
                    zipFileStream = File.Open(zipFilePath, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
                    zipFile = ZipFile.Create(zipFileStream);
                }
            }

            _password = password;
            zipFile.Password = password;
        }

        /// <summary>
        /// Returns false with a message only when the path does not exist. Any failure inside the
        /// stream add is reported through strError, which is why zipDir tests strError rather than
        /// this return value.
        /// </summary>
        public bool ZipAddFile(string filePath, out string strError, string fileNameWithExtend = "", string innerPath = "")
        {
            if (!File.Exists(filePath))
            {
                strError = string.Format("文件不存在【{0}】。", filePath);
                return false;
            }
            strError = string.Empty;
            using (FileStream fileStreamIn = File.OpenRead(filePath))
            {
                string fileName = Path.GetFileName(filePath);
                // When no name is given, the entry takes the source file's own name.
                ZipAddFile(fileStreamIn, out strError, string.IsNullOrWhiteSpace(fileNameWithExtend) ? fileName : fileNameWithExtend, innerPath);
            }
            return true;
        }

        /// <summary>
        /// The entry name is innerPath joined to the file name, for example "docs" and "a.pdf" give
        /// "docs\a.pdf". StreamStaticDataSource disposes the passed stream when the add finishes,
        /// so the caller's stream is closed afterwards.
        /// </summary>
        public bool ZipAddFile(Stream stream, out string strError, string fileNameWithExtend = "", string innerPath = "")
        {
            try
            {
                strError = string.Empty;
                using (var source = new StreamStaticDataSource(stream))
                {
                    try
                    {
                        // Each call is its own update batch, and CommitUpdate writes the changed
                        // archive to the file.
                        zipFile.BeginUpdate();
                        zipFile.Add(source, Path.Combine(innerPath, fileNameWithExtend));
                        zipFile.CommitUpdate();
                    }
                    catch
                    {
                        // Aborting discards the half-made update so that later adds can begin a
                        // new one; the rethrow lands in the outer catch, which turns it into
                        // strError.
                        if (zipFile.IsUpdating)
                            zipFile.AbortUpdate();
                        throw;
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                strError = e.Message;
                return false;
            }
        }

        /// <summary>
        /// The MemoryStream closes twice, once through StreamStaticDataSource and once here, which
        /// MemoryStream permits.
        /// </summary>
        public bool ZipAddFile(byte[] bytes, out string strError, string fileNameWithExtend = "", string innerPath = "")
        {
            using (MemoryStream stream = new MemoryStream(bytes))
            {
                return ZipAddFile(stream, out strError, fileNameWithExtend, innerPath);
            }
        }

        /// <summary> 
        /// 压缩目录 
        /// </summary> 
        /// <param name="dirRootPath">压缩文件夹名</param> 
        /// <param name="strError">错误信息</param> 
        /// <param name="innerPath">压缩包内路径</param> 
        public bool ZipDirectory(string dirRootPath, out string strError, string innerPath = "")
        {
            // Runs synchronously, with no progress callback.
            return zipDir(dirRootPath, out strError, null, null, string.Empty, innerPath);
        }

        /// <summary>
        /// Runs the folder walk on a background thread and returns at once. proCallBack is called
        /// after each added file with Index and Count; clearing IsContinue in the callback stops
        /// the walk.
        /// </summary>
        public void ZipDirectoryBeginInvoke(string dirRootPath, ZipDirProcessCallback proCallBack, string innerPath = "")
        {
            if (proCallBack == null)
                throw new ArgumentNullException("proCallBack");
            Action act = () =>
            {
                string strError;
                string[] filenames = Directory.GetFiles(dirRootPath, "*.*", SearchOption.AllDirectories);
                // Count is the number of files in all subfolders, so Index/Count can serve as a
                // progress ratio.
                var args = new ZipProcessArgs() { Count = filenames.Length, Exception = null, FileName = string.Empty, Index = 0, IsContinue = true };
                this.zipDir(dirRootPath, out strError, proCallBack, args, string.Empty, innerPath);
            };
            // Ending the call hands an exception thrown before or outside the walk, such as a
            // missing folder, to the callback.
            act.BeginInvoke(ar =>
            {
                try { act.EndInvoke(ar); }
                catch (Exception e) { proCallBack(this, new ZipProcessArgs() { Exception = e, FileName = string.Empty, IsContinue = false }); }
            }, null);
        }

        /// <summary>
        /// Recursive worker: it adds the files of dirRootPath plus the relative xiangduiPath, then
        /// descends into each subfolder. Entries keep the same relative path under innerPath.
        /// </summary>
        private bool zipDir(string dirRootPath, out string strError, ZipDirProcessCallback proCallBack, ZipProcessArgs args, string xiangduiPath = "", string innerPath = "")
        {
            strError = string.Empty;
            // The leading separator is trimmed because Path.Combine treats "\sub" as rooted and
            // would drop dirRootPath.
            string strDirectory = Path.Combine(dirRootPath, xiangduiPath.TrimStart(Path.DirectorySeparatorChar));
            string[] filenames = Directory.GetFiles(strDirectory);
            foreach (string file in filenames)//遍历文件 
            {
                ZipAddFile(file, out strError, string.Empty, Path.Combine(innerPath, xiangduiPath.TrimStart(Path.DirectorySeparatorChar)));
                // Failure is detected through strError, since the file overload returns true once
                // the file exists.
                if (!string.IsNullOrEmpty(strError))
                {
                    if (proCallBack != null)
                    {
                        args.Exception = new Exception(strError);
                        args.IsContinue = false;
                        proCallBack(this, args);
                    }
                    return false;
                }
                else
                {
                    if (proCallBack != null)
                    {
                        args.Index++;
                        proCallBack(this, args);
                        // After a cancel, the callback is called a second time with an Exception
                        // set, to report the abort.
                        if (!args.IsContinue)
                        {
                            args.Exception = new Exception("压缩被中止。");
                            proCallBack(this, args);
                            return false;
                        }
                    }
                }
            }
            string[] directories = Directory.GetDirectories(strDirectory); //获得文件夹数组 
            foreach (string directory in directories)//遍历所有的文件夹 
            {
                // Cutting dirRootPath from the front of the full subfolder path leaves the relative
                // part, for example "C:\d" and "C:\d\sub" give "\sub", which is trimmed of its
                // backslash above.
                string subfolderPath = directory.Substring(dirRootPath.Length);
                // A failure or cancel inside a subfolder stops the whole walk.
                if (!zipDir(dirRootPath, out strError, proCallBack, args, subfolderPath, innerPath))
                    return false;
            }

            return true;
        }

        public bool UnZipDirectory(string dirRootPath, out string strError, string innerPath = "")
        {
            strError = string.Empty;

            return true;
        }

        /// <summary>
        /// Extracts every entry of the archive at zipedFile into strDirectory, using the current
        /// directory when it is blank. Existing files are kept unless overWrite is set.
        /// </summary>
        public void UnZip(string zipedFile, string strDirectory, string password, bool overWrite)
        {
            if (string.IsNullOrWhiteSpace(strDirectory))
                strDirectory = Directory.GetCurrentDirectory();

            // The trailing separator makes the prefix test exact, so base "C:\out\" does not
            // accept "C:\output\x".
            string baseFullPath = Path.GetFullPath(strDirectory);
            if (!baseFullPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                baseFullPath += Path.DirectorySeparatorChar;

            using (ZipInputStream s = new ZipInputStream(File.OpenRead(zipedFile)))
            {
                s.Password = password;
                ZipEntry theEntry;
                while ((theEntry = s.GetNextEntry()) != null)
                {
                    string fileName = Path.GetFileName(theEntry.Name);
                    string directoryName = Path.GetDirectoryName(theEntry.Name);
                    string directoryPath = Path.GetFullPath(Path.Combine(strDirectory, directoryName ?? string.Empty));
                    // Entries whose folder resolves outside the target, such as "..\x\a.txt", are
                    // skipped without notice.
                    if (!IsInsideDirectory(directoryPath, baseFullPath))
                        continue;
                    if (!Directory.Exists(directoryPath))
                        Directory.CreateDirectory(directoryPath);
                    // Folder-only entries have an empty file name, so only the folder is created
                    // for them.
                    if (string.IsNullOrEmpty(fileName))
                        continue;
                    string pathToWrite = Path.GetFullPath(Path.Combine(directoryPath, fileName));
                    if (!IsInsideDirectory(pathToWrite, baseFullPath))
                        continue;
                    if (!File.Exists(pathToWrite) || overWrite)
                    {

                        using (FileStream streamWriter = File.Create(pathToWrite))
                        {
                            int size = 2048;
                            byte[] data = new byte[2048];
                            // Copies in 2048-byte chunks until Read returns 0 at the end of the
                            // current entry.
                            while (true)
                            {
                                size = s.Read(data, 0, data.Length);
                                if (size > 0)
                                {
                                    streamWriter.Write(data, 0, size);
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A separator is appended so the base folder itself counts as inside: "C:\out" becomes
        /// "C:\out\" and matches. Paths are already resolved by GetFullPath, and the comparison
        /// ignores case.
        /// </summary>
        private static bool IsInsideDirectory(string fullPath, string baseFullPath)
        {
            string withSeparator = fullPath.EndsWith(Path.DirectorySeparatorChar.ToString()) ? fullPath : fullPath + Path.DirectorySeparatorChar;
            return withSeparator.StartsWith(baseFullPath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// del receives each entry with the stream positioned at that entry's data, so it can read
        /// the data, for example through SaveToStream, before the next entry is fetched.
        /// </summary>
        public void LoopFile(Action<ZipEntry, ZipInputStream> del)
        {
            this.zipFileStream.Seek(0, SeekOrigin.Begin);
            // The ZipInputStream does not own zipFileStream, so disposing it leaves the helper
            // usable for further reads and adds.
            using (ZipInputStream s = new ZipInputStream(this.zipFileStream) { IsStreamOwner = false })
            {
                s.Password = this._password;
                ZipEntry theEntry;
                while ((theEntry = s.GetNextEntry()) != null)
                {
                    del(theEntry, s);
                }
            }
        }

        public void SaveToStream(Stream output, ZipEntry entity, ZipInputStream inputStream)
        {
            // Reads the whole current entry into memory, sized from the stream's reported length;
            // Read may return fewer bytes than asked, so it is called until the entry is read.
            byte[] buffer = new byte[inputStream.Length];
            int read = 0, size;
            while (read < buffer.Length && (size = inputStream.Read(buffer, read, buffer.Length - read)) > 0)
                read += size;
            output.Write(buffer, 0, read);
        }

        /// <summary>
        /// Writes the data of every entry that matches predicate to output one after another, in
        /// archive order. If nothing matches, output is left untouched.
        /// </summary>
        public void FindFile(Stream output, Predicate<ZipEntry> predicate)
        {
            this.zipFileStream.Seek(0, SeekOrigin.Begin);
            using (ZipInputStream s = new ZipInputStream(this.zipFileStream) { IsStreamOwner = false })
            {
                s.Password = _password;
                ZipEntry theEntry;
                while ((theEntry = s.GetNextEntry()) != null)
                {
                    if (predicate(theEntry))
                    {
                        SaveToStream(output, theEntry, s);
                    }
                }
            }
        }

        /// <summary>
        /// Adapts a Stream to the IStaticDataSource that ZipFile.Add takes, and owns that stream:
        /// disposing the adapter disposes the stream.
        /// </summary>
        private class StreamStaticDataSource : IStaticDataSource, IDisposable
        {
            private Stream _stream = null;
            public StreamStaticDataSource(Stream stream)
            {
                _stream = stream;
            }
            public Stream GetSource()
            {
                return _stream;
            }

            public void Dispose()
            {
                _stream.Dispose();
                _stream = null;
            }
        }

        /// <summary>
        /// Setting the fields to null makes a second call do nothing.
        /// </summary>
        public void Dispose()
        {
            if (zipFile != null)
            {
                zipFile.Close();
                zipFile = null;
            }
            if (zipFileStream != null)
            {
                zipFileStream.Close();
                zipFileStream.Dispose();
                zipFileStream = null;
            }
        }
    }
}
