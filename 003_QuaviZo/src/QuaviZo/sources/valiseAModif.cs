using System.Collections.Generic;

namespace QuaviZo.sources
{
    /// <summary>
    /// A set of schedule changes to store in one go: the schedules, elements and items to write (sl, se, sei)
    /// and the counters of those to delete.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class valiseAModif
    {
        public List<Schedule> sl;
        public List<SElement> se;
        public List<SEItem> sei;
        public List<int> ScheduleAVirer;
        public List<int> SElementAVirer;
        public List<int> SEItemAVirer;
    }

    /// <summary>One change to an information field (RensFields). Action: 0 update, 1 add, 2 delete.</summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class valiseAModifIDRens
    {
        public int Action;
        public int CompteurNomsChamps;
        public string nomsChamp;
        public string paramSEI;
        public int typeChamp;
        public int oldTypeChamp;
        public int ordreChamp;
        public int typeCategorieID;
    }

    /// <summary>The field changes of the information window.</summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class valiseAModifIDRensDef
    {
        public List<valiseAModifIDRens> vAL;
    }

    /// <summary>One change to a list definition (RensListeDef), with the new values of a list it adds (vAL_vAL1).</summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class valiseAModifIDListe
    {
        public int Action;
        public int CompteurLRD;
        public string designation;
        public int numeroListe;
        public int type;
        public int defaultValue;
        public int classement;
        public List<valiseAModifIDListe1> vAL_vAL1;
    }

    /// <summary>One change to a list value (RensListeTable).</summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class valiseAModifIDListe1
    {
        public int Action;
        public int CompteurLR;
        public int numeroListe;
        public string Nom;
        public int ordre;
    }

    /// <summary>The list changes of the information window: definitions (vAL), then values (vAL1).</summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class valiseAModifIDListeDef
    {
        public List<valiseAModifIDListe> vAL;
        public List<valiseAModifIDListe1> vAL1;
    }
}
