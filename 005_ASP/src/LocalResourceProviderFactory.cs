using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Web;
using System.Web.Compilation;
using System.Xml;

/// <summary>
/// Resources of the console (web.config's globalization resourceProviderFactoryType). Mono
/// compiles a page's App_LocalResources at run time against bin/, where it stops at CS1685; so a
/// page's local resources are read straight from its App_LocalResources/&lt;page&gt;.resx, and
/// the global ones from this assembly (Resources.&lt;name&gt;), as before.
/// </summary>
public class LocalResourceProviderFactory : ResourceProviderFactory
{
    public override IResourceProvider CreateGlobalResourceProvider(string classKey)
    {
        // Mono names the class with its namespace ("Resources.Common").
        string name = classKey.StartsWith("Resources.") ? classKey : "Resources." + classKey;
        return new GlobalProvider(new ResourceManager(name, typeof(LocalResourceProviderFactory).Assembly));
    }

    public override IResourceProvider CreateLocalResourceProvider(string virtualPath)
    {
        string path = VirtualPathUtility.ToAbsolute(virtualPath);
        string file = VirtualPathUtility.GetDirectory(path) + "App_LocalResources/" + VirtualPathUtility.GetFileName(path) + ".resx";
        return new LocalProvider(HttpContext.Current.Server.MapPath(file));
    }

    class GlobalProvider : IResourceProvider
    {
        readonly ResourceManager manager;

        public GlobalProvider(ResourceManager manager)
        {
            this.manager = manager;
        }

        public object GetObject(string resourceKey, CultureInfo culture)
        {
            return manager.GetObject(resourceKey, culture);
        }

        public IResourceReader ResourceReader
        {
            get { return null; }
        }
    }

    class LocalProvider : IResourceProvider, IResourceReader
    {
        readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public LocalProvider(string resx)
        {
            if (!File.Exists(resx))
                return;
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(resx);
            foreach (XmlElement data in doc.SelectNodes("/root/data"))
                values[data.GetAttribute("name")] = data.SelectSingleNode("value").InnerText;
        }

        public object GetObject(string resourceKey, CultureInfo culture)
        {
            string value;
            return values.TryGetValue(resourceKey, out value) ? value : null;
        }

        public IResourceReader ResourceReader
        {
            get { return this; }
        }

        public IDictionaryEnumerator GetEnumerator()
        {
            return ((IDictionary)values).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Close()
        {
        }

        public void Dispose()
        {
        }
    }
}
