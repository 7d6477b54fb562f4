using System;

namespace QuaviZo.sources
{
    /// <summary>A journal entry: who (idUser) did what (type) to which element (idElt), when (dt), with details.</summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class logs
    {
        public int id;
        public int idElt;
        public int idUser;
        public int type;
        public DateTime dt;
        public string Param1 = "";
        public string Param2 = "";
    }
}
