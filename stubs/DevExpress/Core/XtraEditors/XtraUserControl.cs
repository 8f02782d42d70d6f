// Stand-in for DevExpress.XtraEditors.XtraUserControl (DevExpress WinForms): the skinned user control, here a plain UserControl.
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    public class XtraUserControl : UserControl
    {
    }
}
