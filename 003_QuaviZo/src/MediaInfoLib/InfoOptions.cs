namespace MediaInfoLib
{
/// <summary>
    /// Option for a particular this
    /// </summary>
    public enum InfoOptions
    {
        /// <summary>
        /// Values are implicit from 0 in declared order, so reordering or inserting members changes
        /// the numbers.
        /// </summary>
        ShowInInform,
        Support,
        ShowInSupported,
        TypeOfValue
    }
}
