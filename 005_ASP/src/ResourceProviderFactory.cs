using System;
using System.Collections;
using System.Globalization;
using System.Resources;
using System.Web;
using System.Web.Compilation;

/// <summary>
/// Serves the pages' resources from this assembly (web.config's resourceProviderFactoryType):
/// the global ones (src/App_GlobalResources) as Resources.{Name}, and the local ones
/// (web/{folder}/App_LocalResources/{page}.resx) as LocalResources/{folder}/App_LocalResources/{page},
/// both compiled in by ASP.csproj, so that Mono need not compile them at run time.
/// </summary>
public class AspResourceProviderFactory : ResourceProviderFactory
{
    public override IResourceProvider CreateGlobalResourceProvider(string classKey)
    {
        return new Provider("Resources." + classKey);
    }

    public override IResourceProvider CreateLocalResourceProvider(string virtualPath)
    {
        string path = VirtualPathUtility.ToAppRelative(virtualPath).Substring(2);
        string folder = VirtualPathUtility.GetDirectory("~/" + path).Substring(2);
        return new Provider("LocalResources/" + folder + "App_LocalResources/" + VirtualPathUtility.GetFileName(virtualPath));
    }

    private class Provider : IResourceProvider
    {
        private readonly ResourceManager _manager;

        public Provider(string baseName)
        {
            _manager = new ResourceManager(baseName, typeof(AspResourceProviderFactory).Assembly);
        }

        public object GetObject(string resourceKey, CultureInfo culture)
        {
            return _manager.GetObject(resourceKey, culture ?? CultureInfo.CurrentUICulture);
        }

        public IResourceReader ResourceReader
        {
            get { return new Reader(_manager.GetResourceSet(CultureInfo.InvariantCulture, true, true)); }
        }
    }

    private class Reader : IResourceReader
    {
        private readonly ResourceSet _set;

        public Reader(ResourceSet set)
        {
            _set = set;
        }

        public IDictionaryEnumerator GetEnumerator()
        {
            return _set.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _set.GetEnumerator();
        }

        public void Close()
        {
        }

        public void Dispose()
        {
        }
    }
}
