namespace MediaInfoLib
{

/// <summary>
    /// Type of info about a particular this
    /// </summary>
    public enum InfoKind
    {
        /// <summary>
        /// Values are implicit from 0 in declared order, so reordering or inserting members changes
        /// the numbers.
        /// </summary>
        Name,
        Text,
        Measure,
        Options,
        NameText,
        MeasureText,
        Info,
        HowTo
    }
}
