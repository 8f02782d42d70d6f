/*
 * Search bar with a 40-pixel label docked left, a check box docked right and the text box filling
 * the rest; the text box and check box are public fields, so the host reads and hooks them
 * directly.
 */
namespace RenleRix.Common.ControlLibrary
{
    using DevExpress.XtraEditors;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// 检索栏：标签、检索文本框 ucTxtSecrch 和“全选”勾选框 ucCheckEdit（IsShowCheck 决定是否显示）。
    /// </summary>
    public class ucLabelEidt : XtraUserControl
    {
        private LabelControl labelControl1;
        public TextEdit ucTxtSecrch;
        public CheckEdit ucCheckEdit;

        public ucLabelEidt()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// 是否显示全选勾选框
        /// </summary>
        [Browsable(true)]
        public bool IsShowCheck
        {
            get
            {
                return this.ucCheckEdit.Visible;
            }
            set
            {
                this.ucCheckEdit.Visible = value;
            }
        }

        private void InitializeComponent()
        {
            this.labelControl1 = new LabelControl();
            this.ucTxtSecrch = new TextEdit();
            this.ucCheckEdit = new CheckEdit();
            this.SuspendLayout();
            this.labelControl1.Dock = DockStyle.Left;
            this.labelControl1.AutoSize = false;
            this.labelControl1.TextAlign = ContentAlignment.MiddleLeft;
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new Size(40, 22);
            this.labelControl1.Text = "检索：";
            this.ucCheckEdit.Dock = DockStyle.Right;
            this.ucCheckEdit.Name = "ucCheckEdit";
            this.ucCheckEdit.Size = new Size(52, 22);
            this.ucCheckEdit.Text = "全选";
            this.ucTxtSecrch.Dock = DockStyle.Fill;
            this.ucTxtSecrch.Name = "ucTxtSecrch";
            this.ucTxtSecrch.Size = new Size(148, 22);
            this.ucTxtSecrch.TabIndex = 0;
            this.AutoScaleMode = AutoScaleMode.None;
            this.Controls.Add(this.ucTxtSecrch);
            this.Controls.Add(this.ucCheckEdit);
            this.Controls.Add(this.labelControl1);
            this.Name = "ucLabelEidt";
            this.Size = new Size(240, 22);
            this.ResumeLayout(false);
        }
    }
}
