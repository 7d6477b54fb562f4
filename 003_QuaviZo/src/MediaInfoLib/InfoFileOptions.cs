namespace MediaInfoLib
{
    /// <summary>
    /// Open Options of Info_File Stream
    /// </summary>
    public enum InfoFileOptions
    {
        /// <summary>
        /// The values are distinct powers of two, so they can be combined with bitwise or. Nothing
        /// is 0.
        /// </summary>
        FileOption_Nothing = 0x00000000,
        FileOption_Recursive     = 0x00000001,
        FileOption_CloseAll      = 0x00000002,
        FileOption_Max           = 0x00000004
    }
}
