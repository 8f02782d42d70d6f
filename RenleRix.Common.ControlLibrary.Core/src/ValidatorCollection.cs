namespace RenleRix.Common.ControlLibrary.Core
{
    using System;
    using System.Collections.ObjectModel;

    /// <summary>
    /// Holds a control's validators in the order they were added.
    /// </summary>
    [Serializable]
    public class ValidatorCollection : Collection<Validator>
    {
    }
}
