// Stand-in for DevExpress.XtraEditors.Repository (DevExpress WinForms): the settings objects of the editors, which also carry their events.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>
    /// Settings of an editor. The editor's events live here, raised with the editor as sender, so one item
    /// can serve as the settings of an in-place editor (a TreeList column's ColumnEdit) and report its events.
    /// </summary>
    public class RepositoryItem : Component, ISupportInitialize
    {
        private readonly FormatInfo displayFormat = new FormatInfo();
        private readonly FormatInfo editFormat = new FormatInfo();
        internal BaseEdit ownerEdit;
        private int initCount;

        public string Name { get; set; }

        /// <summary>The editors here keep the height they are given, as the callers ask with false.</summary>
        public bool AutoHeight { get; set; }
        public FormatInfo DisplayFormat { get { return displayFormat; } }
        public FormatInfo EditFormat { get { return editFormat; } }

        public event EventHandler EditValueChanged;

        /// <summary>Raised when a setting that changes the editor's look or layout changes.</summary>
        internal event EventHandler PropertiesChanged;

        internal void SetOwner(BaseEdit edit) { ownerEdit = edit; }

        internal void RaiseEditValueChanged(BaseEdit sender)
        {
            EditValueChanged?.Invoke(sender, EventArgs.Empty);
        }

        internal void OnPropertiesChanged()
        {
            if (initCount == 0) PropertiesChanged?.Invoke(this, EventArgs.Empty);
        }

        public void BeginInit() { initCount++; }

        public void EndInit()
        {
            if (initCount > 0) initCount--;
            OnPropertiesChanged();
        }

        /// <summary>Creates an editor that works with this item as its Properties (in-place editing).</summary>
        public BaseEdit CreateEditor()
        {
            BaseEdit edit = CreateEditorInstance();
            edit.UseProperties(this);
            return edit;
        }

        internal virtual BaseEdit CreateEditorInstance() { return new BaseEdit(); }
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
        private readonly MaskProperties mask = new MaskProperties();

        public MaskProperties Mask { get { return mask; } }

        public TextEdit OwnerEdit { get { return (TextEdit)ownerEdit; } }

        /// <summary>Standard, the one style callers ask for: the text is typed in the editor.</summary>
        public TextEditStyles TextEditStyle { get; set; }
    }

    public class RepositoryItemButtonEdit : RepositoryItemTextEdit
    {
        private readonly EditorButtonCollection buttons = new EditorButtonCollection();

        public RepositoryItemButtonEdit()
        {
            buttons.CollectionChanged += delegate { OnPropertiesChanged(); };
        }

        public EditorButtonCollection Buttons { get { return buttons; } }

        public event ButtonPressedEventHandler ButtonClick;

        internal void RaiseButtonClick(BaseEdit sender, ButtonPressedEventArgs e)
        {
            ButtonClick?.Invoke(sender, e);
        }

        internal override BaseEdit CreateEditorInstance() { return new ButtonEdit(); }
    }

    /// <summary>
    /// The popup window here is plain: no close button, shadow or size grip, so these settings stay false.
    /// </summary>
    public class RepositoryItemPopupBase : RepositoryItemButtonEdit
    {
        public bool ShowPopupCloseButton { get; set; }
        public bool ShowPopupShadow { get; set; }
        public bool PopupSizeable { get; set; }
    }

    public class RepositoryItemPopupContainerEdit : RepositoryItemPopupBase
    {
        private PopupContainerControl popupControl;

        /// <summary>The panel shown in the popup; null leaves the editor without a popup.</summary>
        public PopupContainerControl PopupControl
        {
            get { return popupControl; }
            set { popupControl = value; OnPropertiesChanged(); }
        }
    }

    public class RepositoryItemComboBox : RepositoryItemPopupBase
    {
        private readonly ComboBoxItemCollection items = new ComboBoxItemCollection();

        internal RepositoryItemComboBox()
        {
            Buttons.Add(new EditorButton(ButtonPredefines.Combo));
        }

        public ComboBoxItemCollection Items { get { return items; } }
    }

    public class RepositoryItemCheckedComboBoxEdit : RepositoryItemPopupBase
    {
        private readonly CheckedListBoxItemCollection items = new CheckedListBoxItemCollection();

        internal RepositoryItemCheckedComboBoxEdit()
        {
            Buttons.Add(new EditorButton(ButtonPredefines.Combo));
        }

        public CheckedListBoxItemCollection Items { get { return items; } }
    }

    public class RepositoryItemDateEdit : RepositoryItemPopupBase
    {
        internal RepositoryItemDateEdit()
        {
            Buttons.Add(new EditorButton(ButtonPredefines.Combo));
        }

        /// <summary>True shows the time part beside the calendar in the popup (the Vista style).</summary>
        public DefaultBoolean VistaDisplayMode { get; set; }

        /// <summary>True lets the user edit the time in the popup.</summary>
        public DefaultBoolean VistaEditTime { get; set; }
    }

    public class RepositoryItemSpinEdit : RepositoryItemButtonEdit
    {
        internal RepositoryItemSpinEdit()
        {
            Buttons.Add(new EditorButton(ButtonPredefines.SpinUp));
            Buttons.Add(new EditorButton(ButtonPredefines.SpinDown));
            IsFloatValue = true;
            Mask.MaskType = MaskType.Numeric;
        }

        /// <summary>False keeps the value whole.</summary>
        public bool IsFloatValue { get; set; }
    }

    public class RepositoryItemRadioGroup : RepositoryItem
    {
        private readonly RadioGroupItemCollection items = new RadioGroupItemCollection();

        internal RepositoryItemRadioGroup()
        {
            items.Changed += delegate { OnPropertiesChanged(); };
        }

        public RadioGroupItemCollection Items { get { return items; } }
    }

    public class RepositoryItemPictureEdit : RepositoryItem
    {
        private PictureSizeMode sizeMode = PictureSizeMode.Clip;

        internal RepositoryItemPictureEdit()
        {
            ShowMenu = true;
        }

        public PictureSizeMode SizeMode
        {
            get { return sizeMode; }
            set { sizeMode = value; OnPropertiesChanged(); }
        }

        /// <summary>True gives the picture a right-click menu (copy, paste, delete).</summary>
        public bool ShowMenu { get; set; }
    }

    public class RepositoryItemCollection : List<RepositoryItem>
    {
    }
}
