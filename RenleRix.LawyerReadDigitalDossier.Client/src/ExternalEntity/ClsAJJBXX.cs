namespace RenleRix.Dossier.Client.ExternalEntity
{
    /// <summary>
    /// 案件基本信息
    /// </summary>
    public class ClsAJJBXX
    {
    }

    /// <summary>
    /// 卷宗全部信息
    /// </summary>
    public class ClsDossierAll
    {
    }
}
