/*
 * Wraps a DevExpress popup-container editor as a file picker that keeps the chosen file open as a
 * Stream and exposes that stream as the control's Value and DataSource. The add button runs
 * AddFile, which builds the dialog filter from Extensions, checks LimitLength and hands an
 * accepted stream to SetStream. SetStream adds the delete button and, for image paths, the view
 * and label buttons plus a picture preview shown in the popup. DelFile undoes all of this and
 * clears the stream, path and text. The fileStream field is written by SetStream, DelFile, Dispose
 * and the Value setter, and the dxErrorProvider field is shared by AddFile and ValidateAll.
 */
using System;
using System.ComponentModel;
using DevExpress.XtraEditors;
using System.Drawing.Design;
using System.Windows.Forms;
using DevExpress.Utils.Serializing;
using System.IO;
using System.Text.RegularExpressions;
using RenleRix.Common.ControlLibrary.Core;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors.Repository;
using System.Drawing;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList;

namespace RenleRix.Common.ControlLibrary
{
    [Serializable]
    [Description("上传文件控件")]
    [ToolboxItem(true)]
    [ToolboxBitmap(typeof(PopupContainerEdit))]
    [Docking(DockingBehavior.Ask)]
    public class ExFileUpload : PopupContainerEdit, IControl, IDataProvider, IDisposable, IValidatorOperator
    {
        #region Property

        /// <summary>
        /// The currently selected file, left open; SetStream closes the previous one before
        /// replacing it, and DelFile and Dispose close it.
        /// </summary>
        Stream fileStream = null;
        string pathUrl = null;

        PopupContainerControl popupContainerControl;
        PictureEdit pictureEdit;
        IDataProvider dataSourceProvider;
        IPropertyOperator propertyOperator;
        DevExpress.XtraEditors.Controls.EditorButton btnDel;
        DevExpress.XtraEditors.Controls.EditorButton btnCombo;
        DevExpress.XtraEditors.Controls.EditorButton btnText;

        /// <summary>
        /// Created lazily by AddFile on its first error; passed by ref to the validation operator,
        /// which can therefore assign it.
        /// </summary>
        protected DXErrorProvider dxErrorProvider;

        #endregion
        #region ctor

        public ExFileUpload()
        {
            // Only the add (ellipsis) button is placed in the editor here. The delete, view and
            // label buttons are kept in fields so that SetStream and DelFile can add and remove
            // them by position: index 0 add, 1 delete, 2 view, 3 label.
            Validators = new ValidatorCollection();
            popupContainerControl = new PopupContainerControl();
            this.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.Standard;
            this.Properties.Buttons.Add(new DevExpress.XtraEditors.Controls.EditorButton()
            {
                Caption = "添加",
                Kind = DevExpress.XtraEditors.Controls.ButtonPredefines.Ellipsis,
                ToolTip = "添加上传的文件"
            });
            btnDel = new DevExpress.XtraEditors.Controls.EditorButton()
            {
                Caption = "删除",
                Kind = DevExpress.XtraEditors.Controls.ButtonPredefines.Delete,
                ToolTip = "删除选择的文件"
            };
            btnCombo = new DevExpress.XtraEditors.Controls.EditorButton()
            {
                Caption = "查看",
                Kind = DevExpress.XtraEditors.Controls.ButtonPredefines.Combo,
                ToolTip = "查看上传的图片"
            };
            btnText = new DevExpress.XtraEditors.Controls.EditorButton()
            {
                Caption = "图片:",
                Kind = DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph,
                ToolTip = "上传的图片，可以查看",
                IsLeft = true,
            };
            btnText.Appearance.Font = new Font("Tahoma", 9f, FontStyle.Bold);

            this.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(ExFileUpload_ButtonClick);
            // The preview fills the popup container. The container becomes the editor's popup only
            // once an image is chosen, so the view button has nothing to open before then.
            pictureEdit = new PictureEdit();
            pictureEdit.Dock = DockStyle.Fill;
            pictureEdit.Properties.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Squeeze;
            pictureEdit.Properties.ShowMenu = false;
            popupContainerControl.Controls.Add(pictureEdit);

        }

        /// <summary>
        /// Dispatches on the button kind rather than on the button instance; the glyph label button
        /// matches no branch and does nothing.
        /// </summary>
        void ExFileUpload_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            if (e.Button.Kind == DevExpress.XtraEditors.Controls.ButtonPredefines.Ellipsis)
            {
                AddFile();
            }
            else if (e.Button.Kind == DevExpress.XtraEditors.Controls.ButtonPredefines.Delete)
            {
                DelFile();
            }
            else if (e.Button.Kind == DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)
            {
                this.ShowPopup();
            }
        }

        void DelFile()
        {
            this.Text = "";
            if (fileStream != null)
            {
                fileStream.Close();
            }
            if (this.Properties.Buttons.Count > 1)
            {
                // Runs Count-1 times and always removes index 1, so every button after the add
                // button is dropped. For example, with 4 buttons it removes the delete, view and
                // label buttons in turn.
                for (int i = this.Properties.Buttons.Count - 1; i > 0; i--)
                {
                    this.Properties.Buttons.RemoveAt(1);
                }
            }
            base.Properties.PopupControl = null;

            this.DataSource = null;
            fileStream = null;
            pathUrl = null;
            pictureEdit.Image = null;
        }

        public override void ShowPopup()
        {
            // Widens the popup to at least the editor's width; a wider popup is left as it is.
            if (popupContainerControl.Width < this.Width)
            {
                popupContainerControl.Width = this.Width;
            }
            base.ShowPopup();

        }
        #endregion
        void AddFile()
        {
            Stream stream = null;
            OpenFileDialog openFileDialog = new OpenFileDialog();
            string filter = this.GetFilter();
            if (string.IsNullOrEmpty(filter))
            {

                // Used when Extensions yields no usable entries.
                openFileDialog.Filter = "All  Files(*.*)|*.*";
            }
            else
            {
                openFileDialog.Filter = filter;
            }
            // FilterIndex is 1-based, so this selects the first entry, which for a built filter is
            // the combined list of all allowed extensions.
            openFileDialog.FilterIndex = 1;
            openFileDialog.RestoreDirectory = true;
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    string url = openFileDialog.FileName;
                    // The path is shown before any checks; if the file is rejected, DelFile resets
                    // the text to empty.
                    this.Text = url;
                    stream = openFileDialog.OpenFile();
                    if (dxErrorProvider != null) { dxErrorProvider.ClearErrors(); }
                    if (stream != null)
                    {

                        if (this.LimitLength > 0)
                        {
                            // LimitLength is in megabytes and is a double, so the product is
                            // computed in floating point. For example, a limit of 2 gives 2097152
                            // bytes, and a file of exactly that length is accepted.
                            if (stream.Length <= (this.LimitLength * 1024 * 1024))
                            {
                                this.SetStream(stream, url);
                            }
                            else
                            {
                                // An oversize file is dropped: the stream just opened is closed,
                                // and the delete button's routine closes the kept one and resets
                                // the buttons and preview.
                                stream.Close();
                                this.DelFile();
                                if (dxErrorProvider == null) { dxErrorProvider = new DXErrorProvider(); }
                                dxErrorProvider.SetError(this, "文件不能超过" + LimitLength + "MB,请重新选择文件");
                                dxErrorProvider.SetIconAlignment(this, ErrorIconAlignment.BottomRight);
                            }
                        }
                        else
                        {
                            this.SetStream(stream, url);
                        }


                    }
                }
                catch (Exception ex)
                {
                    // A file that cannot be read, or a picture that cannot be decoded, is dropped
                    // like an oversized one, and the reason is shown.
                    if (stream != null)
                    {
                        stream.Close();
                    }
                    this.DelFile();
                    if (dxErrorProvider == null) { dxErrorProvider = new DXErrorProvider(); }
                    dxErrorProvider.SetError(this, ex.Message);
                    dxErrorProvider.SetIconAlignment(this, ErrorIconAlignment.BottomRight);
                }
            }
        }

        private void SetStream(Stream stream, string url)
        {
            // Adds the delete button only when the add button is the only one present, so choosing
            // another file does not add it twice.
            if (this.Properties.Buttons.Count <= 1)
            {
                this.Properties.Buttons.Add(btnDel);
            }
            if (CheckIsPicture(url))
            {
                if (this.Properties.PopupControl == null) { this.Properties.PopupControl = popupContainerControl; }
                // With 2 or fewer buttons the view and label buttons are absent and are added
                // together; after an earlier image they are already at indexes 2 and 3.
                if (this.Properties.Buttons.Count <= 2)
                {
                    this.Properties.Buttons.Add(btnCombo);
                    this.Properties.Buttons.Add(btnText);
                    
                }
                // Throws if the stream is not a readable image. The throw propagates to AddFile,
                // which closes the stream and clears the control.
                pictureEdit.Image = Image.FromStream(stream);
            }
            else
            {
                base.Properties.PopupControl = null;
                // Removing index 2 twice drops the view button and then the label button, which
                // has moved into its place.
                if (this.Properties.Buttons.Count > 2)
                {
                    this.Properties.Buttons.RemoveAt(2);
                    this.Properties.Buttons.RemoveAt(2);
                }
            }
            // The stream of a file picked before is closed, as it is no longer the value.
            if (fileStream != null)
            {
                fileStream.Close();
            }
            fileStream = stream;
            pathUrl = url;
            this.Text = url;
        }

        bool CheckIsPicture(string url)
        {
            string ext = Path.GetExtension(url);
            // Matches a drive-letter or UNC root, then one or more backslash segments that each
            // begin with two word characters, ending in an image extension. For example,
            // c:\photos\cat.png matches. The path is lower-cased before matching.
            string pattern = @"^(([a-zA-Z]:)|(\\{2}\w+)\$?)(\\(\w[\w].*))+(.Jpeg|.jpeg|.Jpg|.jpg|.Gif|.gif|.Bmp|.bmp|.Png|.png|.Ico|.ico)$";
            Regex regex = new Regex(pattern);
            if (regex != null)
            {
                if (regex.IsMatch(url.ToLower()))
                {
                    return true;
                }
            }
            return false;

        }

        /// <summary>
        /// Extensions is split on dots, so a value such as .txt.pdf yields an empty first part,
        /// which is skipped, then txt and pdf. The result is
        /// (*.txt;*.pdf)|*.txt;*.pdf|(*.TXT)|*.TXT;*.txt|(*.PDF)|*.PDF;*.pdf, in which each
        /// extension matches in upper or lower case.
        /// </summary>
        string GetFilter()
        {
            string filter = "";
            if (!string.IsNullOrEmpty(this.Extensions))
            {
                string[] parts = this.Extensions.Split('.');
                string fileType = "";
                foreach (string item in parts)
                {
                    if (!string.IsNullOrEmpty(item))
                    {
                        filter += "(*." + item.ToUpper() + ")|*." + item.ToUpper() + ";*." + item.ToLower() + "|";
                        fileType += "*." + item.ToLower() + ";";
                    }
                }
                if (!string.IsNullOrEmpty(filter))
                {
                    fileType = fileType.Trim(';');
                    filter = "(" + fileType + ")|" + fileType + "|" + filter.Trim('|');
                }

            }
            return filter;
        }

        /// <summary>
        /// Returns the text after the last backslash, or the whole string if it has none; null or
        /// empty input gives an empty string.
        /// </summary>
        string GetName(string fileName)
        {
            if (!string.IsNullOrEmpty(fileName))
            {
                string[] parts = fileName.Split('\\');
                if (parts.Length > 0) { return parts[parts.Length - 1]; }
            }
            return string.Empty;
         
        }

        #region Property


        /// <summary>
        /// Assigns the field directly, without closing an earlier stream or updating the text,
        /// buttons or preview.
        /// </summary>
        public Stream FileStream
        {
            get { return fileStream; }
            set { fileStream = value; }
        }

        [Description("上传文件名的扩展名,格式如：.txt.pdf.rar")]
        [DisplayName("文件扩展名")]
        [Browsable(true)]
        public string Extensions { get; set; }

        [Browsable(true)]
        [DisplayName("限制文件大小")]
        [Description("限制上传文件大小（MB）")]
        public double LimitLength { get; set; }

        /// <summary>
        /// The full path from the last accepted dialog selection; DelFile sets it to null.
        /// </summary>
        public string PathUrl
        {
            get { return pathUrl; }
        }
        #endregion
        #region Interface


        [Browsable(false)]
        public IDataProvider DataProvider
        {
            // Falls back to this control the first time it is read, and caches it.
            get { return dataSourceProvider ?? (dataSourceProvider = this); }
            set { dataSourceProvider = value; }
        }


        [Browsable(false)]
        public ExDataObject DataTag { get; set; }

        [Browsable(false)]
        public IPropertyOperator PropertyOperator
        {
            // Created on first access and reused afterwards.
            get { return propertyOperator ?? (propertyOperator = new PropertyOperator(this)); }
        }

        [Browsable(false)]
        public ICustomSerializer CustomSerializer { get; set; }

        #endregion
        #region Dispose

        protected override void Dispose(bool disposing)
        {
            // The base editor is disposed first, and then the held stream is closed and released.
            base.Dispose(disposing);

            if (DataProvider != null)
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                }
                DataSource = null;
                fileStream = null;

            }
        }
        #endregion

        #region IDataProvider 成员

        public object DataSource
        {
            get { return Value; }
            set { Value = value; }
        }

        /// <summary>
        /// Reads and writes the held stream. Assigning a value that is not a Stream stores null.
        /// </summary>
        public object Value
        {
            get
            {
                return fileStream;
            }
            set
            {
                fileStream = value as Stream;
            }
        }
        #endregion
        #region IProvider
        [Browsable(false)]
        public DataProviderData ProviderData { get; set; }


        #endregion


        #region IValidatorOperator 成员

        [Category("验证")]
        [EditorAttribute(typeof(ValidatorsEditor), typeof(UITypeEditor))]
        [Browsable(true)]
        [DisplayName("验证方式集合")]
        [Description("验证方式集合")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ValidatorCollection Validators { get; set; }

        /// <summary>
        /// Validates this control against its own Validators collection, optionally showing the
        /// error icon through the shared provider.
        /// </summary>
        public ValidateResultCollection ValidateAll(Boolean IsShowErrIco)
        {
            ValidateAllOperator validateAllOperator = new ValidateAllOperator();
            return validateAllOperator.ValidateAll(this, this, IsShowErrIco, ref dxErrorProvider);
        }

        [Browsable(false)]
        public IValidatorOperator ValidatorOperator
        {
            get
            {
                return this;
            }
        }

        #endregion

    }

}
