/*
 * Holds three plain strings describing a tree node: its path, display text and PingyLetter; none
 * is derived from or checked against another, so callers keep them consistent.
 */
namespace RenleRix.Common.ControlLibrary
{
    public class TreeNodePathInfo
    {
        /// <summary>
        /// Each backing field stays null until its property is set.
        /// </summary>
        string _path;
        string _displayText;
        string _pingyLetter;
        /// <summary>
        /// 节点路径
        /// </summary>
        public string Path
        {
            get
            {
                return _path;
            }
            set
            {
                _path = value;
            }
        }
        /// <summary>
        /// 显示文本
        /// </summary>
        public string DisplayText
        {
            get
            {
                return _displayText;
            }
            set
            {
                _displayText = value;
            }
        }
        /// <summary>
        /// 拼音简码
        /// </summary>
        public string PingyLetter
        {
            // Values pass through unchanged, including null or empty strings.
            get { return _pingyLetter; }
            set { _pingyLetter = value; }
        }
    }
}
