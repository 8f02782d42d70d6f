// Stand-in for DevExpress.XtraEditors PanelControl, LabelControl, SimpleButton and SplitContainerControl (DevExpress WinForms), on their WinForms counterparts.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraEditors
{
    public class PanelControl : Panel, ISupportInitialize
    {
        public PanelControl()
        {
            BorderStyle = BorderStyle.FixedSingle;
        }

        public void BeginInit() { SuspendLayout(); }

        public void EndInit() { ResumeLayout(true); }
    }

    /// <summary>A label whose Appearance (fore colour, font) overrides the control's own.</summary>
    public class LabelControl : Label
    {
        private readonly AppearanceObject appearance = new AppearanceObject();

        public LabelControl()
        {
            AutoSize = true;
        }

        public AppearanceObject Appearance { get { return appearance; } }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (!appearance.ForeColor.IsEmpty && ForeColor != appearance.ForeColor) ForeColor = appearance.ForeColor;
            if (appearance.Font != null && Font != appearance.Font) Font = appearance.Font;
            base.OnPaint(e);
        }
    }

    public class SimpleButton : Button
    {
    }

    public enum SplitFixedPanel { None }

    public enum SplitCollapsePanel { None }

    /// <summary>
    /// Two panels beside each other with a movable splitter. Callers ask for None only: no panel keeps
    /// its size when the container resizes, and no panel collapses.
    /// </summary>
    public class SplitContainerControl : SplitContainer
    {
        public new SplitFixedPanel FixedPanel
        {
            get { return (SplitFixedPanel)(int)base.FixedPanel; }
            set { base.FixedPanel = (FixedPanel)(int)value; }
        }

        public SplitCollapsePanel CollapsePanel { get; set; }
    }
}
