// Stand-in for DevExpress.Utils.DefaultBoolean (DevExpress WinForms): an option set to True or left at Default.
namespace DevExpress.Utils
{
    public enum DefaultBoolean
    {
        // 未设置的选项为Default
        Default,
        True
    }
}
