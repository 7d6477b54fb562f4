/*
 * Pairs a file name with its last modification time.
 */
using System;
using System.Web;

namespace TORRIDOR.Models
{
    public class RDVFile
    {
        public string filename;
        public DateTime lastModified;
    }
}
