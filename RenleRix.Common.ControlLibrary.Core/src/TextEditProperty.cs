/*
 * A serializable pair of a name and its text value, both shown in the property grid, for controls
 * whose text can be edited. Both start null and accept any string.
 */
using System;
using System.ComponentModel;

namespace RenleRix.Common.ControlLibrary.Core {
    /// <summary>
    /// 支持文本编辑功能属性
    /// </summary>
    [Serializable]
    public class TextEditProperty {
        private string _text;
        /// <summary>
        /// 文本值
        /// </summary>
        [Browsable(true)]
        public string Text {
            get { return _text; }
            set { _text = value; }
        }

        private string _name;
        /// <summary>
        /// 名称
        /// </summary>
        [Browsable(true)]
        public string Name {
            get { return _name; }
            set { _name = value; }
        }
    }
}
