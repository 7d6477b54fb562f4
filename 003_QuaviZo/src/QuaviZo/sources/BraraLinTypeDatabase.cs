namespace QuaviZo.sources
{
    /// <summary>Values of masterTELREVEXClass.typeDB (0, the default, is the Access/OLE DB base).</summary>
    public static class BraraLinTypeDatabase
    {
        public const int eOleDCE = 1;
        public const int eOleDSQLServer = 2;
    }
}
