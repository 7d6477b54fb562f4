/*
 * Data-only record with no methods: a name, an integer type and a boolean flag.
 */
using System;
using System.Xml.Serialization;
using System.Reflection;

namespace QuaviZo.sources
{
    [Obfuscation(Exclude = true)]
    public class TELREVEXSyncFile
    {
        public String name = "";
        public Int32 type;
        public bool doit;

    }
}
