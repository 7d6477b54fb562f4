// Stand-in for DevExtreme.AspNet.Mvc.CldrDataScriptBuilder (DevExtreme's MVC helpers): builds the script that loads
// CLDR locale data into Globalize - every JSON file under <cldr path>/supplemental and <cldr path>/main/<locale> for
// each locale asked for, in name order, passed to Globalize.load. A "~/" path is taken from the web application root.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Web.Hosting;
using System.Web.Mvc;

namespace DevExtreme.AspNet.Mvc
{
    public class CldrDataScriptBuilder
    {
        private string cldrPath = "~/Content/cldr-data";
        private string[] locales = new string[0];

        public CldrDataScriptBuilder SetCldrPath(string path)
        {
            cldrPath = path;
            return this;
        }

        public CldrDataScriptBuilder UseLocales(params string[] locales)
        {
            this.locales = locales;
            return this;
        }

        public ActionResult Build()
        {
            string root = cldrPath;
            if (root.StartsWith("~/"))
                root = HostingEnvironment.IsHosted ? HostingEnvironment.MapPath(root) : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, root.Substring(2));
            if (!Directory.Exists(root)) throw new DirectoryNotFoundException("CLDR data not found at " + root);
            List<string> files = new List<string>();
            foreach (string dir in new[] { Path.Combine(root, "supplemental") }.Concat(locales.Select(l => Path.Combine(root, "main", l))))
                if (Directory.Exists(dir))
                    files.AddRange(Directory.GetFiles(dir, "*.json").OrderBy(f => f, StringComparer.Ordinal));
            StringBuilder sb = new StringBuilder("Globalize.load(");
            sb.Append(string.Join(",\n", files.Select(f => File.ReadAllText(f).Trim())));
            sb.Append(");\n");
            return new ContentResult { Content = sb.ToString(), ContentType = "text/javascript", ContentEncoding = Encoding.UTF8 };
        }
    }
}
