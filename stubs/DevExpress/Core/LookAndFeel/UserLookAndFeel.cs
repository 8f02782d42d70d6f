// Stand-in for DevExpress.LookAndFeel.UserLookAndFeel (DevExpress WinForms): the application-wide look-and-feel object handed to message boxes; the stand-ins draw with the system style.
namespace DevExpress.LookAndFeel
{
    public class UserLookAndFeel
    {
        private static readonly UserLookAndFeel defaultLookAndFeel = new UserLookAndFeel();

        public static UserLookAndFeel Default
        {
            get { return defaultLookAndFeel; }
        }
    }
}
