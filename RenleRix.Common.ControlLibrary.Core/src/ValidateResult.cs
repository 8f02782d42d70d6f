/*
 * Carries the outcome of one validation: whether it passed and, on failure, the message to show.
 * ValidatorBase.Validate sets ErrorInfo only on failure, so it stays null on success.
 */
namespace RenleRix.Common.ControlLibrary.Core {
    /// <summary>
    /// 验证结果
    /// </summary>
    public class ValidateResult {

        private bool _isValid;
        /// <summary>
        /// 表示是否验证通过
        /// </summary>
        public bool IsValid {
            get { return _isValid; }
            set { _isValid = value; }
        }

        private string _errorInfo;
        /// <summary>
        /// 错误提示信息
        /// </summary>
        public string ErrorInfo {
            get { return _errorInfo; }
            set { _errorInfo = value; }
        }
    }
}
