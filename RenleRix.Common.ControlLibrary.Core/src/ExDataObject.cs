namespace RenleRix.Common.ControlLibrary.Core
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// 扩展数据对象,扩展类承载额外的参数用于验证器验证，建立数据连接
    /// </summary>
    [Serializable]
    public class ExDataObject
    {
        #region 属性

        /// <summary>
        /// 数据字段名
        /// </summary>
        [Browsable(false)]
        public string FieldName { get; set; }

        /// <summary>
        /// 数据字段中文名
        /// </summary>
        [Browsable(false)]
        public string FieldText { get; set; }

        /// <summary>
        /// 数据字段数据类型
        /// </summary>
        [Browsable(false)]
        public string FieldDataType { get; set; }

        #endregion
    }
}
