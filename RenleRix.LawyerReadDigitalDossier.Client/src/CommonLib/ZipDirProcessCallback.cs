namespace RenleRix.LawyerReadDigitalDossier.Client.CommonLib
{
    /// <summary>
    /// 【类名】ZipDirProcessCallback
    /// 【功能】压缩目录处理回调方法
    /// 【创建时间】2013-3-11
    /// 【修改记录】无
    /// </summary>
    public delegate void ZipDirProcessCallback(SharpZipLibHelper zip, ZipProcessArgs args);
}
