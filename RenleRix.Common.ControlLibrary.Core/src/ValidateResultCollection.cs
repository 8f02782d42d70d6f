namespace RenleRix.Common.ControlLibrary.Core
{
    using System.Collections.ObjectModel;
    using System.Windows.Forms;

    /// <summary>
    /// Holds the results that ValidateAll returns.
    /// </summary>
    public class ValidateResultCollection : Collection<ValidateResult>
    {
    }
}
