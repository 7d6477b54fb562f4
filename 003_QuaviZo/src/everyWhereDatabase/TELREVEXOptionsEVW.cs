namespace everyWhereDatabase
{
    /// <summary>
    /// Options of one company (one row of mainOptions: braralinLocalDir, bufSX1..n, bufVX1..n, bufMemo1/2).
    /// Same layout as the user options (QuaviZo.sources.TELREVEXUserOptions), plus the local folder and a
    /// second text table, bufSX2, that the booking engine reads its report addresses from.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class TELREVEXOptionsEVW
    {
        public int optionsNumber { get; set; }
        public int[] bufVX;
        public string[] bufSX;
        public string[] bufSX2;
        public string bufMemo1;
        public string bufMemo2;
        public string braralinLocalDir;

        public TELREVEXOptionsEVW()
        {
            optionsNumber = 30;
            bufSX = new string[optionsNumber];
            bufSX2 = new string[optionsNumber];
            bufVX = new int[optionsNumber];
            for (int i = 0; i < optionsNumber; i++)
            {
                bufSX[i] = "";
                bufSX2[i] = "";
                bufVX[i] = 0;
            }
            bufMemo1 = "";
            bufMemo2 = "";
            braralinLocalDir = "";
        }
    }
}
