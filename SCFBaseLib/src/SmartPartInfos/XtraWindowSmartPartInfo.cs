/*
 * Window settings passed to XtraWindowWorkspace when it shows a smart part, adding size, icon,
 * default buttons, border, start position, location, taskbar and modality to the base title. The
 * defaults match a plain Form: a sizable border, the Windows default location, and an entry in the
 * taskbar.
 */
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI.SmartParts;

namespace SCFBaseLib.SmartPartInfos
{
    /// <summary>
    /// XtraWindowWorkspace显示智能部件时窗口的属性
    /// </summary>
    public class XtraWindowSmartPartInfo : SmartPartInfo
    {
        /// <summary>
        /// 窗口宽度，0保持窗口原宽度
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        /// 窗口高度，0保持窗口原高度
        /// </summary>
        public int Height { get; set; }

        public Icon Icon { get; set; }

        public IButtonControl AcceptButton { get; set; }

        public IButtonControl CancelButton { get; set; }

        public FormBorderStyle FormBorderStyle { get; set; } = FormBorderStyle.Sizable;

        public FormStartPosition StartPosition { get; set; } = FormStartPosition.WindowsDefaultLocation;

        public bool ShowInTaskbar { get; set; } = true;

        public Point Location { get; set; }

        /// <summary>
        /// 是否以模式对话框显示
        /// </summary>
        public bool Modal { get; set; }
    }
}
