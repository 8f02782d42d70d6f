/*
 * A captioned text box with buttons, used as the bottom strip of the single-choice code popup;
 * owners reach the ButtonEdit through TxtButton to replace its buttons, read its text and handle
 * clicks.
 */
namespace RenleRix.Common.ControlLibrary
{
    using DevExpress.XtraEditors;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class ucLabelButtonEidt : XtraUserControl
    {
        private LabelControl labelControl1;
        private ButtonEdit txtVaule;
        private IContainer components = null;

        public ucLabelButtonEidt()
        {
            this.InitializeComponent();
        }

        public void SetLabelText(string text)
        {
            this.labelControl1.Text = text;
        }

        public ButtonEdit TxtButton
        {
            get
            {
                return this.txtVaule;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Label on the left; the box starts at x 63 and is anchored left and right, so it widens
        /// with the control.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelControl1 = new LabelControl();
            this.txtVaule = new ButtonEdit();
            ((ISupportInitialize)this.txtVaule.Properties).BeginInit();
            this.SuspendLayout();
            this.labelControl1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.labelControl1.Location = new Point(2, 3);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new Size(60, 14);
            this.labelControl1.TabIndex = 0;
            this.labelControl1.Text = "选中内容：";
            this.txtVaule.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.txtVaule.Location = new Point(63, 0);
            this.txtVaule.Name = "txtVaule";
            this.txtVaule.Size = new Size(177, 21);
            this.txtVaule.TabIndex = 1;
            this.AutoScaleDimensions = new SizeF(7f, 14f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.txtVaule);
            this.Controls.Add(this.labelControl1);
            this.Name = "ucLabelButtonEidt";
            this.Size = new Size(240, 21);
            ((ISupportInitialize)this.txtVaule.Properties).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
