namespace RenleRix.Common.ControlLibrary.Core
{
    using System;
    using System.Collections.ObjectModel;

    /// <summary>
    /// Serializable collection of AYCode items; like any Collection&lt;T&gt;, it accepts duplicates
    /// and null entries.
    /// </summary>
    [Serializable]
    public class AYCodeList : Collection<AYCode>
    {
    }
}
