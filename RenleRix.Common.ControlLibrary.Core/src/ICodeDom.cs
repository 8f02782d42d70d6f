namespace RenleRix.Common.ControlLibrary.Core
{
    /// <summary>
    /// 代码扩展接口
    /// </summary>
    public interface ICodeDom
    {
        #region 方法

        /// <summary>
        /// 根据条件获取数据
        /// </summary>
        /// <param name="condition"></param>
        void DataSourceIn(string condition);

        /// <summary>
        /// 根据条件获取数据
        /// </summary>
        /// <param name="condition"></param>
        void DataSourceIns(string condition);
        #endregion
    }
}
