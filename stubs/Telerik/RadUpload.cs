// Stand-in for the commercial Telerik UI for ASP.NET AJAX library (Telerik.Web.UI): RadUpload,
// RadAsyncUpload, their UploadedFile, and the progress display (RadProgressArea,
// RadProgressContext). An upload renders as a plain file input (several files with
// MaxFileInputsCount > 1) and sets the form's enctype; the posted files come back in
// UploadedFiles (RadAsyncUpload raises FileUploaded for each). The page's request runs to its
// end before the browser shows anything, so the progress area shows nothing and the progress
// context only keeps the values a page sets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
	/// <summary>A posted file.</summary>
	public class UploadedFile
	{
		readonly HttpPostedFile file;

		internal UploadedFile(HttpPostedFile file)
		{
			this.file = file;
		}

		public string FileName => file.FileName;
		public long ContentLength => file.ContentLength;
		public Stream InputStream => file.InputStream;

		/// <summary>The name without its folder.</summary>
		public string GetName() => Path.GetFileName(file.FileName.Replace('\\', '/'));

		/// <summary>The extension with its dot (".jpg").</summary>
		public string GetExtension() => Path.GetExtension(GetName());

		public void SaveAs(string fileName) => file.SaveAs(fileName);
	}

	public class UploadedFileCollection : List<UploadedFile>
	{
	}

	/// <summary>File inputs whose files arrive with the form.</summary>
	public class RadUpload : WebControl, IPostBackDataHandler
	{
		public RadUpload() : base(HtmlTextWriterTag.Input)
		{
		}

		public int MaxFileInputsCount { get; set; } = 1;

		public UploadedFileCollection UploadedFiles { get; } = new UploadedFileCollection();

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			if (Page.Form != null)
				Page.Form.Enctype = "multipart/form-data";
			Page.RegisterRequiresPostBack(this);
		}

		protected override void AddAttributesToRender(HtmlTextWriter writer)
		{
			writer.AddAttribute(HtmlTextWriterAttribute.Type, "file");
			writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
			if (MaxFileInputsCount != 1)
				writer.AddAttribute("multiple", "multiple");
			base.AddAttributesToRender(writer);
		}

		public virtual bool LoadPostData(string postDataKey, NameValueCollection postCollection)
		{
			UploadedFiles.Clear();
			HttpFileCollection files = Page.Request.Files;
			for (int i = 0; i < files.Count; i++)
				if (files.AllKeys[i] == UniqueID && files[i].FileName != "")
					UploadedFiles.Add(new UploadedFile(files[i]));
			return UploadedFiles.Count > 0;
		}

		public virtual void RaisePostDataChangedEvent()
		{
		}
	}

	public class FileUploadedEventArgs : EventArgs
	{
		public FileUploadedEventArgs(UploadedFile file)
		{
			File = file;
		}

		public UploadedFile File { get; }
	}

	public delegate void FileUploadedEventHandler(object sender, FileUploadedEventArgs e);

	/// <summary>A file input whose file raises FileUploaded when the form posts back.</summary>
	public class RadAsyncUpload : RadUpload
	{
		/// <summary>Kept only: the file is read from the request.</summary>
		public string TemporaryFolder { get; set; } = "";

		public event FileUploadedEventHandler FileUploaded;

		public override void RaisePostDataChangedEvent()
		{
			foreach (UploadedFile file in UploadedFiles)
				FileUploaded?.Invoke(this, new FileUploadedEventArgs(file));
		}
	}

	/// <summary>The progress of an upload; shows nothing (see the top of this file).</summary>
	public class RadProgressArea : WebControl
	{
		public Upload.ProgressAreaStrings Localization { get; } = new Upload.ProgressAreaStrings();

		protected override void Render(HtmlTextWriter writer)
		{
		}
	}

	/// <summary>The current request's progress values, as the page sets them.</summary>
	public class RadProgressContext
	{
		readonly Hashtable values = new Hashtable();

		public static RadProgressContext Current
		{
			get
			{
				var items = HttpContext.Current.Items;
				if (!(items[typeof(RadProgressContext)] is RadProgressContext context))
					items[typeof(RadProgressContext)] = context = new RadProgressContext();
				return context;
			}
		}

		public object this[string key]
		{
			get { return values[key]; }
			set { values[key] = value; }
		}

		public object SecondaryTotal { get { return this["SecondaryTotal"]; } set { this["SecondaryTotal"] = value; } }
		public object SecondaryValue { get { return this["SecondaryValue"]; } set { this["SecondaryValue"] = value; } }
		public object SecondaryPercent { get { return this["SecondaryPercent"]; } set { this["SecondaryPercent"] = value; } }
		public object CurrentOperationText { get { return this["CurrentOperationText"]; } set { this["CurrentOperationText"] = value; } }
	}
}

namespace Telerik.Web.UI.Upload
{
	/// <summary>The texts of a progress area.</summary>
	public class ProgressAreaStrings
	{
		public string UploadedFiles { get; set; } = "";
		public string CurrentFileName { get; set; } = "";
		public string TotalFiles { get; set; } = "";
	}
}
