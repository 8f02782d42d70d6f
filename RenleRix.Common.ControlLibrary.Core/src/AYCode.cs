/*
 * Holds one alarm as a code, its text and the code of the parent alarm in its family, and makes
 * copies, either unchanged or with new text, so one alarm definition can carry different content.
 */
using System;

namespace RenleRix.Common.ControlLibrary.Core {
    [Serializable]
    public class AYCode {
        /// <summary>
        /// 获取或设置报警代码
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 获取或设置报警内容
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// 获取或设置家族报警的父报警代码
        /// </summary>
        public string ParentCode { get; set; }

        public override string ToString() {
            // Returns Content as it is, so the result is null when no content was set.
            return this == null ? string.Empty : this.Content;
        }

        /// <summary>
        /// Keeps Code and ParentCode and swaps only the text.
        /// </summary>
        public AYCode CopyData(string content) {
            AYCode copy = new AYCode();
            copy.Code = this.Code;
            copy.Content = content;
            copy.ParentCode = this.ParentCode;
            return copy;
        }

        public AYCode CopyData() {
            AYCode copy = new AYCode();
            copy.Code = this.Code;
            copy.Content = this.Content;
            copy.ParentCode = this.ParentCode;
            return copy;
        }
    }
}
