/*
 * Holds the state of one unzip job as plain get/set properties: a status from EnumUnZipType, text
 * fields, a file count with a current position, an error message, and three attached info objects.
 * Percent and PercentString are computed from Position and FileCount on each read. Callers
 * therefore update only those two counts to report progress.
 */
using RenleRix.Dossier.Client.ExternalEntity.LawerReadDigitalDossier;
using RenleRix.Dossier.Client.ExternalEntity;

namespace RenleRix.LawyerReadDigitalDossier.Client.Unzip
{
    public class UnZipWorkInfo
    {
        /// <summary>
        /// Starts every job at EnumUnZipType.等待 with empty strings, zero counts and new info
        /// objects, so no property reads as null until a caller assigns null.
        /// </summary>
        public UnZipWorkInfo()
        {
            UnZipType = EnumUnZipType.等待;
            BMSAH = string.Empty;
            Name = string.Empty;
            FileCount = 0;
            Position = 0;
            Errmsg = string.Empty;
            FileName = string.Empty;
            IdentityInfo = new LawerReadIdentityInfo();
            AjjbxxInfo = new ClsAJJBXX();
            DossierAllInfo = new ClsDossierAll();
        }

        private EnumUnZipType UnZipType_;
        public EnumUnZipType UnZipType
        {
            get { return UnZipType_; }
            set { UnZipType_ = value; }
        }
        private string BMSAH_;
        public string BMSAH
        {
            get { return BMSAH_; }
            set { BMSAH_ = value; }
        }
        private string Name_;
        public string Name
        {
            get { return Name_; }
            set { Name_ = value; }
        }
        private int FileCount_;
        public int FileCount
        {
            get { return FileCount_; }
            set { FileCount_ = value; }
        }
        private int Position_;
        public int Position
        {
            get { return Position_; }
            set { Position_ = value; }
        }
        public int Percent
        {
            get
            {
                // Guards against division by zero before the file total is known; such a job
                // reports 0.
                if (FileCount == 0) return 0;
                float fileCount = FileCount;
                float position = Position;
                // Float division, then truncation toward zero by the int cast: Position 1 of
                // FileCount 3 gives 33.33, returned as 33.
                float percent = (position / fileCount) * 100;
                return (int)percent;
            }
            set
            {
            }
        }
        public string PercentString
        {
            // Shows the raw counts, so Position 2 and FileCount 5 give "2/5". It has no zero
            // check, so a fresh job shows "0/0".
            get { return string.Format("{0}/{1}", Position, FileCount); }
            set
            {
            }
        }
        private string Errmsg_;
        public string Errmsg
        {
            get { return Errmsg_; }
            set { Errmsg_ = value; }
        }
        private string FileName_;
        public string FileName
        {
            get { return FileName_; }
            set { FileName_ = value; }
        }

        private LawerReadIdentityInfo IdentityInfo_;
        public LawerReadIdentityInfo IdentityInfo
        {
            get { return IdentityInfo_; }
            set { IdentityInfo_ = value; }
        }
        private ClsAJJBXX AjjbxxInfo_;
        public ClsAJJBXX AjjbxxInfo
        {
            get { return AjjbxxInfo_; }
            set { AjjbxxInfo_ = value; }
        }
        private ClsDossierAll DossierAllInfo_;
        public ClsDossierAll DossierAllInfo
        {
            get { return DossierAllInfo_; }
            set { DossierAllInfo_ = value; }
        }
    }
}
