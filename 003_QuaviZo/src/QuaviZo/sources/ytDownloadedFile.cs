namespace QuaviZo.sources
{
    /// <summary>A video file downloaded for a web page element (GeneralParams.ytFiles); no member is read by this code.</summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class ytDownloadedFile
    {
    }

    /// <summary>The Exchange cache servers of a booking configuration (TELREVEXBookingElt.exchangeCacheServers); no member is read by this code.</summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class exchangeCacheServer
    {
    }

    /// <summary>One group of wanted weather places (wantedMeteo.groupList); no member is read by this code.</summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class wantedGroup
    {
    }
}
