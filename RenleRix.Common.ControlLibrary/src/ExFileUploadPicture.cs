/*
 * Combines a path box and a picture preview in one panel, so a user can pick an image file, see
 * it, and have its open stream exposed as the control's value. A click on the path box runs either
 * AddPicture or DelFile. AddPicture shows a file dialog filtered by Extensions, checks the size
 * against LimitLength and hands the opened stream to SetStream. DelFile closes and drops the
 * current stream. The stream in imageStream is the shared state: Value, DataSource and FileStream
 * all read or replace it, and the preview image follows it. Errors from an oversized or unreadable
 * file are shown through an error provider that is created on first need.
 */
using System;
using DevExpress.XtraEditors;
using System.ComponentModel;
using RenleRix.Common.ControlLibrary.Core;
using System.IO;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using System.Drawing;
using System.Drawing.Design;
namespace RenleRix.Common.ControlLibrary
{
    /// <summary>
    /// 显示图片和上传图片
    /// </summary>
    [Serializable]
    [ToolboxBitmap(typeof(PictureEdit))]
    [Description("上传显示图片")]
    [Docking(DockingBehavior.Ask)]
    [ToolboxItem(true)]
    public class ExFileUploadPicture : PanelControl, IControl, IDataProvider, IValidatorOperator
    {
        /// <summary>
        /// Left null until DataProvider is first read, which then points it at this control.
        /// </summary>
        private IDataProvider dataSourceProvider;

        protected DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider dxErrorProvider;

        private ButtonEdit buttonEdit;
        private PictureEdit pictureEdit;
        /// <summary>
        /// The stream of the picked file. It stays open while it is the value, and SetStream,
        /// DelFile and Dispose close it.
        /// </summary>
        private Stream imageStream = null;
        /// <summary>
        /// Set only by SetStream and cleared by DelFile; assignments through FileStream leave it
        /// unchanged.
        /// </summary>
        private string pathUrl = null;

        /// <summary>
        /// Builds a path box docked to the top and a preview filling the rest; the box starts with
        /// a Close-kind button that picks a file and a Right-kind button that clears it.
        /// </summary>
        public ExFileUploadPicture()
        {
            this.Validators = new ValidatorCollection();
            this.buttonEdit=new ButtonEdit(); 
            this.buttonEdit.Dock=DockStyle.Top;
            this.buttonEdit.Location = new Point(0, 0);
            this.buttonEdit.Properties.Buttons.Add(new EditorButton(ButtonPredefines.Close));
            this.buttonEdit.Properties.Buttons.Add(new EditorButton(ButtonPredefines.Right));
            this.pictureEdit= new PictureEdit();
            this.pictureEdit.Dock = DockStyle.Fill;
            this.pictureEdit.Location = new Point(0, 21);
            this.pictureEdit.Properties.SizeMode = PictureSizeMode.Squeeze;
            this.pictureEdit.Properties.ShowMenu = false;
            // The fill control is added before the top-docked box because WinForms docks controls
            // from the back of the z-order. The box, added last, takes its top strip first and the
            // preview fills the rest. Reversing the order would let the preview cover the box.
            this.Controls.Add(this.pictureEdit);           
            this.Controls.Add(this.buttonEdit);
            // Clicks on both buttons go through this one handler, which tells them apart by their
            // Kind.
            this.buttonEdit.ButtonClick += new ButtonPressedEventHandler(buttonEdit_ButtonClick);
        }

        void buttonEdit_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            // A Close-kind button opens the file picker; a Right-kind button clears the selection.
            if (e.Button.Kind == ButtonPredefines.Close)
            {
                AddPicture();
            }
            else if (e.Button.Kind == ButtonPredefines.Right)
            {
                DelFile();
            }
        }

        /// <summary>
        /// 获取显示图片对象
        /// </summary>
        public PictureEdit PictureEditEx
        {
            get
            {
                return this.pictureEdit;
            }
        }
        /// <summary>
        /// 获取上传文件路径编辑对象
        /// </summary>
        public ButtonEdit ButtonEditEx
        {
            get
            {
                return this.buttonEdit;
            }
        }

        private void DelFile()
        {
            this.buttonEdit.Text = "";
            // The stream is closed before DataSource is set to null, because that path only drops
            // the reference without closing it.
            if (this.imageStream != null)
            {
                this.imageStream.Close();
            }
            // Goes through Value into FileStream, which sets imageStream to null and clears the
            // preview.
            this.DataSource = null;
            this.imageStream = null;
            this.pictureEdit.Image = null;
            this.pathUrl = null;
        }

        private void AddPicture()
        {
            Stream stream = null;
            var openFileDialog = new OpenFileDialog();
            // An empty result from GetFilter, as when Extensions is unset or holds only dots,
            // selects the built-in picture filter.
            string filter = GetFilter();
            if (string.IsNullOrEmpty(filter))
            {
                openFileDialog.Filter = "All Picture Files|*.JPEG;*.jpeg;*.JPG;*.jpg;*.BMP;bmp;*.GIF;gif;*.PNG;png;*.ICO;*.ico|(*.JPEG)|*.JPEG;*.jpeg|(*.JPG)|*.JPG;*.jpg|(*.BMP)|*.BMP;bmp|(*.GIF)|*.GIF;gif|(*.PNG)|*.PNG;png|(*.ICO)|*.ICO;*.ico";
            }
            else
            {
                openFileDialog.Filter = filter;
            }
            // FilterIndex is 1-based, so the first entry is chosen. Both for the built-in filter
            // and for GetFilter's output, that entry is the combined one of all types.
            openFileDialog.FilterIndex = 1;
            // Restores the process's current directory after the dialog closes.
            openFileDialog.RestoreDirectory = true;

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    string url = openFileDialog.FileName;
                    // The opened stream is kept by SetStream as the control's value, so it is not
                    // closed here.
                    if ((stream = openFileDialog.OpenFile()) != null)
                    {
                        // The path is shown before the size check, so a rejected file has it
                        // cleared again by DelFile.
                        this.buttonEdit.Text = url;
                        
                        // A LimitLength of 0 or less means no size limit.
                        if (this.LimitLength > 0)
                        {

                            // LimitLength is in megabytes. A limit of 2 allows up to 2 * 1024 *
                            // 1024 = 2,097,152 bytes, so a 3 MB file goes to the else branch.
                            if (stream.Length <= this.LimitLength * 1024 * 1024)
                            {
                                SetStream(stream, url);
                            }
                            else
                            {
                                stream.Close();
                                this.DelFile();
                                // The error provider is created on first use and kept in the same
                                // field that ValidateAll passes on.
                                if (this.dxErrorProvider == null) { this.dxErrorProvider = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider(); }
                                this.dxErrorProvider.SetError(this, "文件不能超过" + LimitLength + "MB,请重新选择文件");
                                this.dxErrorProvider.SetIconAlignment(this, ErrorIconAlignment.BottomRight);

                            }
                        }
                        else
                        {
                            SetStream(stream, url);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A file that is no readable picture is dropped like an oversized one, and the
                    // reason is shown.
                    if (stream != null)
                    {
                        stream.Close();
                    }
                    this.DelFile();
                    if (this.dxErrorProvider == null) { this.dxErrorProvider = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider(); }
                    this.dxErrorProvider.SetError(this, ex.Message);
                    this.dxErrorProvider.SetIconAlignment(this, ErrorIconAlignment.BottomRight);
                }
            }
        }




        private string GetFilter()
        {
            string filter="";
            // Example: Extensions ".bmp.jpeg" splits on '.' into "", "bmp" and "jpeg", and the
            // empty part is skipped. The result is
            // "(*.bmp;*.jpeg)|*.bmp;*.jpeg|(*.BMP)|*.BMP;*.bmp|(*.JPEG)|*.JPEG;*.jpeg".
            if (!string.IsNullOrEmpty(this.Extensions))
            {
                string[] parts = this.Extensions.Split('.');
                string fileType = "";
                foreach (string ext in parts)
                {
                    if (!string.IsNullOrEmpty(ext))
                    {
                        // Each extension gets its own entry matching both upper and lower case.
                        // The trailing '|' is trimmed off after the loop.
                        filter = filter + "(*." + ext.ToUpper() + ")|*." + ext.ToUpper()+";*."+ext.ToLower()+ "|";
                        fileType = fileType + "*." + ext.ToLower() + ";";
                    }
                }

                if (!string.IsNullOrEmpty(filter))
                {
                    fileType = fileType.Trim(';');
                    // The combined entry of all extensions goes in front, so it is the one that
                    // FilterIndex 1 selects.
                    filter = "(" + fileType + ")|" + fileType + "|" + filter.Trim('|');
                }
            }
            return filter;
        }

        private void SetStream(Stream stream, string url)
        {
            // The stream of a file picked before is closed, as it is no longer the value.
            if (this.imageStream != null)
            {
                this.imageStream.Close();
            }
            this.imageStream = stream;
            // An image made by Image.FromStream needs its stream open for the image's lifetime,
            // which is why the stream is kept rather than closed. Data that is not an image makes
            // FromStream throw, which lands in AddPicture's catch.
            this.pictureEdit.Image = Image.FromStream(stream);
            this.pathUrl = url;
            this.buttonEdit.Text = url;
        }

        private string GetName(string fileName)
        {
            if (!string.IsNullOrEmpty(fileName))
            {
                string[] parts = fileName.Split('\\');
                if (parts.Length > 0)
                {
                    return parts[parts.Length - 1];
                }
            }
            return "";
        }

        /// <summary>
        /// 获取图片对象
        /// </summary>
        public Image Image
        {
            get
            {
                // Reads the preview's current image, so it is null once the selection is cleared.
                return pictureEdit.Image;
            }
        }

        /// <summary>
        /// 获取文件流
        /// </summary>
        public Stream FileStream
        {
            get
            {
                return this.imageStream;
            }
            set
            {
                // Only replaces the reference and never closes a previous stream. PathUrl and the
                // path box text stay unchanged.
                this.imageStream = value as Stream;

                if (this.imageStream != null)
                {
                    // Decoding happens at once, so a stream that holds no image makes this setter
                    // throw.
                    this.pictureEdit.Image = Image.FromStream(imageStream);
                }
                else
                {
                    this.pictureEdit.Image = null;
                }
            }
        }


        /// <summary>
        /// In megabytes. The default of 0 disables the size check in AddPicture.
        /// </summary>
        private double limitLength;

        /// <summary>
        /// 获取或设置文件限制大小
        /// </summary>
        [Description("限制上传文件大小（MB）")]
        [Browsable(true)]
        [DisplayName("限制文件大小")]
        public double LimitLength
        {
            get
            {
                return this.limitLength;
            }
            set
            {
                this.limitLength = value;
            }
        }
        /// <summary>
        /// Extensions are written one after another, each with a leading dot, because GetFilter
        /// splits the text on '.'.
        /// </summary>
        private string extensions;
        /// <summary>
        /// 获取或设置上传文件扩展名
        /// </summary>
        [Description("上传文件名的扩展名,格式如：.bmp.jpeg")]
        [Browsable(true)]
        [DisplayName("文件扩展名")]
        public string Extensions
        {
            get
            {
                return this.extensions;
            }
            set
            {
                this.extensions = value;
            }
        }

        /// <summary>
        /// 文件路径
        /// </summary>
        public string PathUrl
        {
            get
            {
                return this.pathUrl;
            }
        }


        [Browsable(false)]
        public IDataProvider DataProvider
        {
            get
            {
                // Falls back to the control itself, so the getter never returns null.
                if (this.dataSourceProvider == null)
                {
                    this.dataSourceProvider = this;
                }
                return this.dataSourceProvider;
            }
            set
            {
                this.dataSourceProvider = value;
            }
        }
        private ExDataObject dataTag;
        [Browsable(false)]
        public ExDataObject DataTag
        {
            get
            {
                return this.dataTag;
            }
            set
            {
                this.dataTag = value;
            }
        }

        private IPropertyOperator propertyOperator;
        [Browsable(false)]
        public IPropertyOperator PropertyOperator
        {
            get
            {
                if (this.propertyOperator == null)
                {
                    // Created once on first access and reused.
                    this.propertyOperator = new PropertyOperator(this);
                }
                return this.propertyOperator;
            }
        }
        private ICustomSerializer customSerializer;
        [Browsable(false)]
        public ICustomSerializer CustomSerializer
        {
            get
            {
                return this.customSerializer;
            }
            set
            {
                this.customSerializer = value;
            }
        }
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // DataProvider never returns null, so this runs on each dispose. The stream is closed
            // first, because setting DataSource to null only drops the reference.
            if (this.DataProvider != null)
            {
                if (this.imageStream != null)
                {
                    this.imageStream.Close();
                }
                this.DataSource = null;
                this.imageStream = null;
                this.pictureEdit.Image = null;
            }
        }

        public object DataSource
        {
            get
            {
                // DataSource and Value are two names for the same stream. Both go through Value,
                // so an override of Value changes what DataSource reads and writes.
                return this.Value;
            }

            set
            {
                this.Value = value;
            }
        }

        public virtual object Value
        {
            get
            {

                // Returns the open stream itself, the same object the control keeps.
                return this.imageStream;
            }
            set
            {


                // A value that is not a Stream becomes null and clears the preview.
                this.FileStream = value as Stream;

            }
        }
        private DataProviderData providerData;
        [Browsable(false)]
        public DataProviderData ProviderData
        {
            get
            {
                return this.providerData;
            }
            set
            {
                this.providerData = value;
            }
        }
        
        #region IValidatorOperator 成员

        [Browsable(false)]
        public IValidatorOperator ValidatorOperator
        {
            // The control serves as its own validator operator.
            get { return this; }
        }
        private ValidatorCollection validators;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Browsable(true)]
        [DisplayName("验证方式集合")]
        [Description("验证方式集合")]
        [Editor(typeof(ValidatorsEditor), typeof(UITypeEditor))]
        [Category("验证")]
        public ValidatorCollection Validators
        {
            get { return this.validators; }
            set { this.validators = value; }
        }

        #endregion

        #region IValidatorOperator 成员

        public ValidateResultCollection ValidateAll(bool IsShowErrIco)
        {
            ValidateAllOperator validateAllOperator = new ValidateAllOperator();
            // The path box, not the panel, is passed as the second argument. dxErrorProvider is
            // passed by ref, so the callee may assign it, and AddPicture reuses whatever provider
            // the field then holds.
            return validateAllOperator.ValidateAll(this,
                this.buttonEdit,
                IsShowErrIco,
                ref dxErrorProvider);
        }

        #endregion
    }
}
