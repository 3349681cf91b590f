using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Web.Compilation;
using System.Web.Hosting;
using System.Xml.Linq;

/// <summary>
/// The console's resources for GetLocalResourceObject, GetGlobalResourceObject and
/// &lt;%$ Resources: %&gt; (web.config's globalization resourceProviderFactoryType). Mono compiles
/// a folder's App_LocalResources at run time with warnings taken as errors, and bin/'s
/// System.Threading.Tasks.Extensions sets one off (CS1685); so a page's local resources are read
/// from its App_LocalResources/&lt;page&gt;[.culture].resx, and the global ones from this
/// assembly's Resources.&lt;Name&gt;.
/// </summary>
public class ResxResourceProviderFactory : ResourceProviderFactory
{
	public override IResourceProvider CreateGlobalResourceProvider(string classKey)
	{
		// Mono's key is the class's full name (Resources.Common), .NET's the file's (Common).
		string name = classKey.StartsWith("Resources.") ? classKey : "Resources." + classKey;
		return new GlobalProvider(new ResourceManager(name, typeof(ResxResourceProviderFactory).Assembly));
	}

	public override IResourceProvider CreateLocalResourceProvider(string virtualPath)
	{
		return new LocalProvider(virtualPath);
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
			return manager.GetObject(resourceKey, culture ?? CultureInfo.CurrentUICulture);
		}

		public IResourceReader ResourceReader
		{
			get { return manager.GetResourceSet(CultureInfo.InvariantCulture, true, true).GetEnumerator() as IResourceReader; }
		}
	}

	class LocalProvider : IResourceProvider, IResourceReader
	{
		readonly string file;

		public LocalProvider(string virtualPath)
		{
			string path = HostingEnvironment.MapPath(virtualPath);
			file = Path.Combine(Path.GetDirectoryName(path), "App_LocalResources", Path.GetFileName(path));
		}

		/// <summary>The culture's file first (ko-KR, then ko), then the neutral one.</summary>
		public object GetObject(string resourceKey, CultureInfo culture)
		{
			for (CultureInfo c = culture ?? CultureInfo.CurrentUICulture; ; c = c.Parent)
			{
				object value;
				if (Read(c.Name).TryGetValue(resourceKey, out value))
					return value;
				if (c.Name.Length == 0)
					return null;
			}
		}

		Dictionary<string, object> Read(string culture)
		{
			var values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
			string resx = file + (culture.Length > 0 ? "." + culture : "") + ".resx";
			if (File.Exists(resx))
				foreach (XElement data in XDocument.Load(resx).Root.Elements("data"))
					values[(string)data.Attribute("name")] = (string)data.Element("value");
			return values;
		}

		public IResourceReader ResourceReader
		{
			get { return this; }
		}

		public IDictionaryEnumerator GetEnumerator()
		{
			return ((IDictionary)Read("")).GetEnumerator();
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
