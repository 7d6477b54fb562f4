/*
 * Data holders for a set of changes. changements groups seven lists of other types with a list of
 * changementsBase entries, and each entry holds a type, an id and an IDMachine value, all as
 * public fields.
 */
using System.Data.SqlClient;


namespace QuaviZo.sources{
    //objet [System.Reflection.Obfuscation(Exclude = true)] pour empecher l'obfucation

    [System.Reflection.Obfuscation(Exclude = true)]
    public class changementsBase
    {
        // changementsBase
        public int type;
        public int id;
        public int IDMachine;

        public changementsBase()
        {
        }
    }
    [System.Reflection.Obfuscation(Exclude = true)]
    public class changements
    {
        /// <summary>
        /// The constructor leaves every list null, so code that fills a changements instance must
        /// create each list it uses.
        /// </summary>
        public System.Collections.Generic.List<Schedule> sl;
        public System.Collections.Generic.List<ScheduleLevels> list_sll;
        public System.Collections.Generic.List<ScheduleGroups> list_sgl;
        public System.Collections.Generic.List<MediaItems> list_mil;
        public System.Collections.Generic.List<Champs> m_nomsChamps;
        public System.Collections.Generic.List<rensCategory> m_rensCategory;
        public System.Collections.Generic.List<RensListeDef> m_RensListeDef;
        public System.Collections.Generic.List<changementsBase> m_changementsBase;
        public changements()
        {
        }
    }
}
