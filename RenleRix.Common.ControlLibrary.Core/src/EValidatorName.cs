namespace RenleRix.Common.ControlLibrary.Core
{
    /// <summary>
    /// 验证器名称
    /// </summary>
    internal enum EValidatorName
    {
        /// <summary>
        /// ValidatorName returns the text of these member names, so renaming a member changes what
        /// ValidatorName reports.
        /// </summary>
        不为空验证,
        长度限制验证,
        正则表达式验证
    }
}
