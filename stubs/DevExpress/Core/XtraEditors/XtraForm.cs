// Stand-in for DevExpress.XtraEditors.XtraForm (DevExpress WinForms): the skinned form, here a plain Windows Forms form.
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    public class XtraForm : Form
    {
    }
}
