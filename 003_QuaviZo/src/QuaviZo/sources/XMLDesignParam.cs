/*
 * Defines plain classes whose public fields XmlSerializer maps one to one onto XML elements, so
 * renaming a field changes the file format, and an older file's element for that field is then
 * ignored. XMLDesignObjetG holds the fields shared by XMLDesignTexte, XMLDesignImage,
 * XMLDesignFond, XMLDesignAnim, XMLDesignVideo and XMLDesignSon. XMLDesignPages lists its objects
 * as XMLDesignObject entries that persist only Core and typeObjet, while objg and decodedCore are
 * XmlIgnore and live only in memory. XMLBDD pairs a persisted Core string with an in-memory
 * XMLDesignBDD in the same way.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace QuaviZo.sources
{
    [XmlRoot("XMLDesignParam")]
    [System.Reflection.Obfuscation(Exclude = true)]
    public class XMLDesignParam
    {
        /// <summary>
        /// Strings start empty, so a new instance writes an empty element for each, and a file
        /// missing one leaves it empty rather than null.
        /// </summary>
        public String Version = "";
        public String Alias = "";
        public int nbrePage;
        public int dateDebut;
        public int dateFin;
        public int heurejDebut;
        public int heurejFin;
        public int Duree;
        public int condJ;
        public String condJP = "";
        public String dateDebutS = "";
        public String dateFinS = "";
        public int resx, resy;
        public String myName = "";
        public int numBDD;

    }

    /// <summary>
    /// Without XmlRoot, serializing this class or a subclass directly names the root element after
    /// the class, for example XMLDesignTexte.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class XMLDesignObjetG
    {
        public int dx;
        public int dy;
        public int tx;
        public int ty;
        public int ordre;
        public int layer;
        public int TD;
        public int TF;
        /// <summary>
        /// One declaration yields four int fields, each serialized separately under its own name.
        /// </summary>
        public int effetAppSpeed, effetDispSpeed, effetMoveAppSpeed, effetMoveDispSpeed;
        public String effetAppName = "";
        public String effetAppParam = "";
        public String effetDispName = "";
        public String effetDispParam = "";
        public String effetMoveAppName = "";
        public String effetMoveAppParam = "";
        public String effetMoveDispName = "";
        public String effetMoveDispParam = "";
        public int paramsupp;
        public int taillex;
        public int tailley;
        public int layerMode;
        public int rotx, roty, rotz, rotMode, rotMode1;

    }

    [System.Reflection.Obfuscation(Exclude = true)]
    public class XMLDesignTexte : XMLDesignObjetG
    {
        public int textLen;
        public int textAlignment;
        public int textSpacing;
        public int top;
        public int textFirstLineMargin;
        public int textLeftMargin;
        public int textRightMargin;
        public int textTabSpacing;
        public int textTabType;
        public int textStrokeColor;
        public int textFillColor;
        public int textFontSize;
        public int modeTableau;
        public int arabe;
        public String RTF = "";
        public String HTML = "";
        public String CTXT = "";
        public int cont_h;
        public int cont_w;
        public int cont_mode;
        public int cont_numRecordSet;
        public int cont_p2;
        public int cont_p3;
        public int cont_typePassage;
        public int cont_ajusterLongueur;
        public int cont_defaultPage;
        public int cont_incTime;
        public int cont_builtPageNum;
        public int tO_type;
        public int tO_templateNum;
        public int tO_var0, tO_var1, tO_var2, tO_var3, tO_var4, tO_var5, tO_var6, tO_var7, tO_var8, tO_var9;
        public String tO_title = "";
        public String textFontFace = "";
        public String cont_DonneesCFiltre = "";
        public String tO_vars0 = "";
        public String tO_vars1 = "";
        public String tO_vars2 = "";
        public String tO_vars3 = "";
        public String tO_vars4 = "";
        public String tO_vars5 = "";
        public String tO_vars6 = "";
        public String tO_vars7 = "";
        public String tO_vars8 = "";
        public String tO_vars9 = "";
        public String cont_DonneesCFiltre1 = "";
        public int transparent;
        public int myTemps;
        public String textNbreLigne = "";

        /// <summary>
        /// decodedRTF, decodedHTML and decodedCTXT are XmlIgnore, so only RTF, HTML and CTXT reach
        /// the file, and the decoded copies start empty after loading.
        /// </summary>
        [XmlIgnore]
        public String decodedRTF = "";
        [XmlIgnore]
        public String decodedHTML = "";
        [XmlIgnore]
        public String decodedCTXT = "";
        /// <summary>
        /// The fields from Ombrage through ratio are declared again in XMLDesignImage rather than
        /// in XMLDesignObjetG, so a change to one list must be repeated in the other to keep both
        /// kinds in step.
        /// </summary>
        public int Ombrage, OmbrageDx, OmbrageDy, OmbrageRayon, OmbrageAngle, OmbrageFlou, OmbrageIntensite, OmbrageR, OmbrageG, OmbrageB;
        public int Extrusion, ETaille, EDx, EDy, ExtrusionR, ExtrusionG, ExtrusionB;
        public int TextureMode, TextureTMode, CadreMode;
        public int AntiAR, AntiAG, AntiAB;
        /// <summary>
        /// XmlSerializer handles only public members, so Texture, TextureT and Cadre are never
        /// written or read and keep their empty defaults after loading.
        /// </summary>
        private String Texture = "";
        private String TextureT = "";
        private String Cadre = "";
        public int C1Degrade;
        public int C2Degrade;
        public int ModeDegrade;
        public int ratio;

        /// <summary>
        /// XmlArray and XmlArrayItem write the list as a keyFNodes element with one keyFNode child
        /// per string, and an empty list still writes keyFNodes with no children.
        /// </summary>
        [XmlArray("keyFNodes"), XmlArrayItem("keyFNode")]
        public List<String> keyFNode = new List<String>();
        /// <summary>
        /// keyFNbreNodes is stored apart from the list, and this class does not derive it from
        /// keyFNode.Count, so writers must keep the two in agreement themselves.
        /// </summary>
        public int keyFMode;
        public int keyFNbreNodes;

    }

    [System.Reflection.Obfuscation(Exclude = true)]
    public class XMLDesignImage : XMLDesignObjetG
    {
        public String nomImage = "";
        public int transparent;
        public int chromaKey;
        public int myTemps;

        public int Ombrage, OmbrageDx, OmbrageDy, OmbrageRayon, OmbrageAngle, OmbrageFlou, OmbrageIntensite, OmbrageR, OmbrageG, OmbrageB;
        public int Extrusion, ETaille, EDx, EDy, ExtrusionR, ExtrusionG, ExtrusionB;
        public int TextureMode, TextureTMode, CadreMode;
        public int AntiAR, AntiAG, AntiAB;
        /// <summary>
        /// As in XMLDesignTexte, these private strings are skipped by XmlSerializer.
        /// </summary>
        private String Texture = "";
        private String TextureT = "";
        private String Cadre = "";
        public int C1Degrade;
        public int C2Degrade;
        public int ModeDegrade;
        public int ratio;

        [XmlArray("keyFNodes"), XmlArrayItem("keyFNode")]
        public List<String> keyFNode = new List<String>();
        public int keyFMode;
        public int keyFNbreNodes;
    }

    [System.Reflection.Obfuscation(Exclude = true)]
    public class XMLDesignFond : XMLDesignObjetG
    {
        /// <summary>
        /// Adds only nomImage to the base fields; XMLDesignImage declares its own nomImage and does
        /// not inherit it from here.
        /// </summary>
        public String nomImage = "";
    }

    [System.Reflection.Obfuscation(Exclude = true)]
    public class XMLDesignAnim : XMLDesignObjetG
    {
        public String nomAnim = "";
        public int pointEntree;
        public int pointSortie;
        public int transparent;
        public int boucle;
        public int temps;
        public int coller;
        public int dxD;
        public int dyD;
        public int opacite;
        public int nbreImageSeconde;

        [XmlArray("keyFNodes"), XmlArrayItem("keyFNode")]
        public List<String> keyFNode = new List<String>();
        public int keyFMode;
        public int keyFNbreNodes;
    }

    [System.Reflection.Obfuscation(Exclude = true)]
    public class XMLDesignVideo : XMLDesignObjetG
    {
        public String nomVideo = "";
        /// <summary>
        /// pointEntree and pointSortie are declared again in XMLDesignAnim and XMLDesignSon; they
        /// are not shared through the base.
        /// </summary>
        public int pointEntree;
        public int pointSortie;
        public int modeVolume;
        public int Volume;
        public int modeAffichage;
        public int DShow;
        public int delaiVideo;
        public int sourceLength;
        public String incrustation = "";
        public int relancerSon;
        public int modeRatio;
        public int TailleOrigineX;
        public int TailleOrigineY;
        public int cropDX;
        public int cropDY;
        public int cropTX;
        public int cropTY;

        [XmlArray("keyFNodes"), XmlArrayItem("keyFNode")]
        public List<String> keyFNode = new List<String>();
        public int keyFMode;
        public int keyFNbreNodes;

    }

    [System.Reflection.Obfuscation(Exclude = true)]
    public class XMLDesignSon : XMLDesignObjetG
    {
        public String nomSon = "";
        public int pointEntree;
        public int pointSortie;
        public int sonMode;
        public int Volume;
        public int fonduIn;
        public int fonduOut;
        public int fonduInDuree;
        public int fonduOutDuree;
        public String Sequence = "";
        public int modeArret;
        public int continueR;
        public int doitBoucle;
        public int doitAlea;
        public int doitCross;
    }

    [System.Reflection.Obfuscation(Exclude = true)]
    [XmlRoot("XMLDesignObject")]
    public class XMLDesignObject
    {
        /// <summary>
        /// XmlIgnore keeps objg out of the file, so after loading it is a fresh XMLDesignObjetG
        /// with all fields at zero or empty, whatever typeObjet holds; the field initializer
        /// creates it, so it is not null.
        /// </summary>
        [XmlIgnore]
        public XMLDesignObjetG objg = new XMLDesignObjetG();
        public String Core = "";
        [XmlIgnore]
        public String decodedCore = "";
        public int typeObjet;
    }

    [System.Reflection.Obfuscation(Exclude = true)]
    [XmlRoot("XMLDesignPages")]
    public class XMLDesignPages
    {
        /// <summary>
        /// Objects are written inside an OBJECTS element with one OBJECT child each, in list order,
        /// and are read back in that order.
        /// </summary>
        [XmlArray("OBJECTS"), XmlArrayItem("OBJECT")]
        public List<XMLDesignObject> objets = new List<XMLDesignObject>();
        public int visible;
        public int myTemps;
        public String effetAppName = "";
        public String effetAppParam = "";
        public int effetAppSpeed;
        public String dateDebutS = "";
        public String dateFinS = "";
        public String nomPage = "";
        public int myTempsf;
        public int tempsDepasse;
        public int pointStat;
        public int condJ;
        public int dateDebut;
        public int dateFin;
        public int heurejDebut;
        public int heurejFin;
        /// <summary>
        /// nbreObjet is a separate stored count and is not computed from objets here.
        /// </summary>
        public int nbreObjet;
        public int dureePage;
        /// <summary>
        /// Three int fields are written as RColor, GColor and BColor elements, and no range is
        /// enforced here.
        /// </summary>
        public int RColor, GColor, BColor;
    }

    [System.Reflection.Obfuscation(Exclude = true)]
    [XmlRoot("XMLDesignBDD")]
    public class XMLDesignBDD
    {
        /// <summary>
        /// Every field is a plain string or int, and this class performs no validation, so any
        /// value, including an empty string, is written and read as is.
        /// </summary>
        public int DonneesFL;
        public String DonneesExcelFilename = "";
        public String DonneesExcelSheet = "";
        public String DonneesExcelStartCell = "";
        public String DonneesMDBSQL = "";
        public String DonneesMDBFilename = "";
        public String DonneesConnectionString = "";
        public String DonneesRSSName = "";
        public int DonneesNombreChamps;
        public String RoomBookingVar = "";
        public String customDate = "";
        public String DonneesTrie = "";
        public int DonneesOrg;
        public int DonneesFirst;
        public String DonneesFiltre = "";
        public String typeDonneesEntree = "";
        public int DonneesPage;
        public String name = "";
        public String tempFile = "";
        public String DonneesFiltre1 = "";
        public int datasCollectorMode;
        public int datasCollectorDelai;
    }

    [System.Reflection.Obfuscation(Exclude = true)]
    [XmlRoot("XMLBDD")]
    public class XMLBDD
    {
        public String Core = "";
        [XmlIgnore]
        public String decodedCore = "";
        /// <summary>
        /// Ignored by XmlSerializer, so after loading an XMLBDD holds only Core and a default
        /// XMLDesignBDD with empty strings and zero ints.
        /// </summary>
        [XmlIgnore]
        public XMLDesignBDD xmlDesignBDD = new XMLDesignBDD();
    }
}
