namespace RenleRix.LawyerReadDigitalDossier.Client {
    partial class FrmUnzipFileWorkLst {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.treeList1 = new DevExpress.XtraTreeList.TreeList();
            this.colName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.colBMSAH = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.colUnZipType = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.colPercent = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.colErrmsg = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            ((System.ComponentModel.ISupportInitialize)(this.treeList1)).BeginInit();
            this.SuspendLayout();
            // 
            // treeList1
            // 
            this.treeList1.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.colName,
            this.colBMSAH,
            this.colUnZipType,
            this.colPercent,
            this.colErrmsg});
            this.treeList1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeList1.Name = "treeList1";
            this.treeList1.OptionsBehavior.Editable = false;
            this.treeList1.TabIndex = 0;
            // 
            // colName
            // 
            this.colName.Caption = "案件名称";
            this.colName.FieldName = "Name";
            this.colName.Name = "colName";
            this.colName.Visible = true;
            this.colName.VisibleIndex = 0;
            this.colName.Width = 200;
            // 
            // colBMSAH
            // 
            this.colBMSAH.Caption = "部门受案号";
            this.colBMSAH.FieldName = "BMSAH";
            this.colBMSAH.Name = "colBMSAH";
            this.colBMSAH.Visible = true;
            this.colBMSAH.VisibleIndex = 1;
            this.colBMSAH.Width = 140;
            // 
            // colUnZipType
            // 
            this.colUnZipType.Caption = "状态";
            this.colUnZipType.FieldName = "UnZipType";
            this.colUnZipType.Name = "colUnZipType";
            this.colUnZipType.Visible = true;
            this.colUnZipType.VisibleIndex = 2;
            this.colUnZipType.Width = 70;
            // 
            // colPercent
            // 
            this.colPercent.Caption = "进度";
            this.colPercent.FieldName = "PercentString";
            this.colPercent.Name = "colPercent";
            this.colPercent.Visible = true;
            this.colPercent.VisibleIndex = 3;
            this.colPercent.Width = 60;
            // 
            // colErrmsg
            // 
            this.colErrmsg.Caption = "错误信息";
            this.colErrmsg.FieldName = "Errmsg";
            this.colErrmsg.Name = "colErrmsg";
            this.colErrmsg.Visible = true;
            this.colErrmsg.VisibleIndex = 4;
            this.colErrmsg.Width = 200;
            // 
            // FrmUnzipFileWorkLst
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(700, 300);
            this.Controls.Add(this.treeList1);
            this.Name = "FrmUnzipFileWorkLst";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "解压列表";
            ((System.ComponentModel.ISupportInitialize)(this.treeList1)).EndInit();
            this.ResumeLayout(false);
        }

        private DevExpress.XtraTreeList.TreeList treeList1;
        private DevExpress.XtraTreeList.Columns.TreeListColumn colName;
        private DevExpress.XtraTreeList.Columns.TreeListColumn colBMSAH;
        private DevExpress.XtraTreeList.Columns.TreeListColumn colUnZipType;
        private DevExpress.XtraTreeList.Columns.TreeListColumn colPercent;
        private DevExpress.XtraTreeList.Columns.TreeListColumn colErrmsg;
    }
}
