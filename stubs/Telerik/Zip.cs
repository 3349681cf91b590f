// Stand-in for the commercial Telerik UI for ASP.NET AJAX library: its zip library
// (Telerik.Windows.Zip), as far as the archive search's download uses it, handing on to
// System.IO.Compression; and the namespace Telerik.Web.UI.RadUploadModel, which a page imports and
// uses nothing from (one internal type gives the namespace to the compiler).
using System;
using System.IO;
using System.Text;

namespace Telerik.Windows.Zip
{
	public enum ZipArchiveMode
	{
		Read,
		Create,
		Update,
	}

	public class ZipArchive : IDisposable
	{
		readonly System.IO.Compression.ZipArchive archive;

		public ZipArchive(Stream stream, ZipArchiveMode mode, bool leaveOpen, Encoding entryNameEncoding)
		{
			archive = new System.IO.Compression.ZipArchive(stream, (System.IO.Compression.ZipArchiveMode)mode, leaveOpen, entryNameEncoding ?? Encoding.UTF8);
		}

		public ZipArchiveEntry CreateEntry(string entryName)
		{
			return new ZipArchiveEntry(archive.CreateEntry(entryName));
		}

		public void Dispose()
		{
			archive.Dispose();
		}
	}

	/// <summary>An entry; disposing it closes the stream Open gave.</summary>
	public class ZipArchiveEntry : IDisposable
	{
		readonly System.IO.Compression.ZipArchiveEntry entry;
		Stream stream;

		internal ZipArchiveEntry(System.IO.Compression.ZipArchiveEntry entry)
		{
			this.entry = entry;
		}

		public Stream Open()
		{
			return stream = entry.Open();
		}

		public void Dispose()
		{
			stream?.Dispose();
		}
	}
}

namespace Telerik.Web.UI.RadUploadModel
{
	internal static class UploadModel
	{
	}
}
