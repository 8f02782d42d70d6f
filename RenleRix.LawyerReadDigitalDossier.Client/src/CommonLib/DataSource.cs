/*
 * Manages imported dossier packages on disk: zip files live under DossierSource beneath the
 * application folder and extracted copies under Dossier, one folder per package GUID.
 * GetDataFromZipFile opens one package and turns its identity file into an UnZipWorkInfo;
 * GetStoredDossiers applies that to every .zip found and drops failures; ClearUnvalidDossier uses
 * that list to delete expired packages and any extracted folder whose GUID no longer matches an
 * unexpired package.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using RenleRix.Common;
using RenleRix.Common.Serialize;
using RenleRix.Dossier.Client.ExternalEntity.LawerReadDigitalDossier;
using RenleRix.LawyerReadDigitalDossier.Client.PasswordExchange;
using RenleRix.LawyerReadDigitalDossier.Client.Unzip;

namespace RenleRix.LawyerReadDigitalDossier.Client.CommonLib
{
    /// <summary>
    /// 数据源：导入的数据包存放于 DossierSourceFilePath（GUID.zip），解压的卷宗存放于 DossierFilePath\GUID
    /// </summary>
    public static class DataSource
    {
        /// <summary>
        /// 数据包扩展名
        /// </summary>
        public static readonly string[] ZipFileFilter = { ".zip" };

        /// <summary>
        /// 导入的数据包存放目录
        /// </summary>
        public static string DossierSourceFilePath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DossierSource"); }
        }

        /// <summary>
        /// 解压后的卷宗目录，每个数据包一个 GUID 子目录
        /// </summary>
        public static string DossierFilePath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Dossier"); }
        }

        /// <summary>
        /// 以只读方式读取数据包中未加密的身份文件，Key 为数据包 GUID，Value 为据此填写的解压任务
        /// </summary>
        public static KeyValueItem<string, UnZipWorkInfo> GetDataFromZipFile(string path)
        {
            string text;
            using (var zip = new ZipFile(path))
            using (var ms = new MemoryStream())
            {
                // The identity entry is read without a password; a missing entry and an empty one
                // both leave the buffer empty and end in the same error.
                var entry = zip.GetEntry(ZipFileYWPasswordExchangeHelper.PASSWORDFILE);
                if (entry != null)
                    using (var stream = zip.GetInputStream(entry))
                        stream.CopyTo(ms);
                if (ms.Length == 0)
                    throw new InvalidDataException(string.Format("数据包【{0}】缺少身份文件{1}。", path, ZipFileYWPasswordExchangeHelper.PASSWORDFILE));
                text = Encoding.UTF8.GetString(ms.ToArray());
            }
            // The XML is decoded as UTF-8; the package GUID becomes the key, and the path is kept
            // in FileName so later steps can reopen the same file.
            var identity = SerializerCreator.CreateSerializer().DeserializeObject<LawerReadIdentityInfo>(text, Encoding.UTF8);
            var info = new UnZipWorkInfo { IdentityInfo = identity, BMSAH = identity.BMSAH, Name = identity.Name, FileName = path };
            return new KeyValueItem<string, UnZipWorkInfo>(identity.Guid, info);
        }

        /// <summary>
        /// 已导入数据包的解压任务，无法读取的数据包跳过
        /// </summary>
        public static List<UnZipWorkInfo> GetStoredDossiers()
        {
            var result = new List<UnZipWorkInfo>();
            if (!Directory.Exists(DossierSourceFilePath))
                return result;
            // Subfolders are searched too, and the extension is lower-cased first, so .ZIP also
            // matches.
            foreach (var path in Directory.GetFiles(DossierSourceFilePath, "*", SearchOption.AllDirectories)
                         .Where(i => ZipFileFilter.Contains(Path.GetExtension(i).ToLower())))
            {
                // Any failure to open or parse a package skips that file, so a damaged package
                // just does not appear.
                try
                {
                    result.Add(GetDataFromZipFile(path).Value);
                }
                catch (Exception)
                {
                }
            }
            return result;
        }

        /// <summary>
        /// 清除过期的数据包，以及没有未过期数据包对应的解压目录
        /// </summary>
        public static void ClearUnvalidDossier()
        {
            var validGuids = new HashSet<string>();
            foreach (var info in GetStoredDossiers())
            {
                // Expired packages are deleted; unexpired GUIDs are kept upper-cased so folder
                // names match regardless of case.
                if (info.IdentityInfo.ValidDatetime < DateTime.Now)
                    File.Delete(info.FileName);
                else
                    validGuids.Add(info.IdentityInfo.Guid.ToUpper());
            }
            if (!Directory.Exists(DossierFilePath))
                return;
            foreach (var dir in Directory.GetDirectories(DossierFilePath))
            {
                // A folder is removed with all its contents when its name is not an unexpired
                // GUID, so folders of unreadable packages are removed too.
                if (!validGuids.Contains(Path.GetFileName(dir).ToUpper()))
                    Directory.Delete(dir, true);
            }
        }
    }
}
