namespace MediaInfoLib
{
/// <summary>
    /// Kind of Stream
    /// </summary>
    public enum StreamKind
    {
        /// <summary>
        /// Values are implicit from 0 in declared order, so reordering or inserting members changes
        /// the numbers.
        /// </summary>
        General,
        Video,
        Audio,
        Text,
        Chapters,
        Image,
    }
}
