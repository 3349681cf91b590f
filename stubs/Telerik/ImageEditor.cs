// Stand-in for the commercial Telerik UI for ASP.NET AJAX library (Telerik.Web.UI): RadImageEditor
// and the namespace Telerik.Web.UI.ImageEditor (EditableImage, the loading and saving events'
// arguments). The editor shows the image that ImageLoading hands it (kept in the session under
// the control's id until ResetChanges) with a Save button; Save raises ImageSaving with that
// image and shows the Argument the handler set. No editing tools.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Web.UI.ImageEditor;

namespace Telerik.Web.UI.ImageEditor
{
	public class EditableImage : IDisposable
	{
		public EditableImage(Stream stream)
		{
			stream.Position = 0;
			Image = System.Drawing.Image.FromStream(stream);
		}

		EditableImage(System.Drawing.Image image)
		{
			Image = image;
		}

		public System.Drawing.Image Image { get; }

		public EditableImage Clone() => new EditableImage((System.Drawing.Image)Image.Clone());

		public void Dispose() => Image.Dispose();
	}

	public class ImageEditorLoadingEventArgs : EventArgs
	{
		public EditableImage Image { get; set; }
		public bool Cancel { get; set; }
	}

	public class ImageEditorSavingEventArgs : EventArgs
	{
		internal ImageEditorSavingEventArgs(EditableImage image)
		{
			Image = image;
		}

		public EditableImage Image { get; }
		public string Argument { get; set; } = "";
		public bool Cancel { get; set; }
	}
}

namespace Telerik.Web.UI
{
	public delegate void ImageEditorLoadingEventHandler(object sender, ImageEditorLoadingEventArgs args);
	public delegate void ImageEditorSavingEventHandler(object sender, ImageEditorSavingEventArgs args);

	public class RadImageEditor : WebControl, IPostBackEventHandler
	{
		string argument = "";

		public event ImageEditorLoadingEventHandler ImageLoading;
		public event ImageEditorSavingEventHandler ImageSaving;

		string Key => "RadImageEditor:" + UniqueID;

		/// <summary>Drops the image shown.</summary>
		public void ResetChanges() => Page.Session.Remove(Key);

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			var args = new ImageEditorLoadingEventArgs();
			ImageLoading?.Invoke(this, args);
			if (args.Cancel && args.Image != null)
				using (var data = new MemoryStream())
				{
					args.Image.Image.Save(data, ImageFormat.Png);
					Page.Session[Key] = data.ToArray();
				}
		}

		public void RaisePostBackEvent(string eventArgument)
		{
			if (!(Page.Session[Key] is byte[] data))
				return;
			using (var image = new EditableImage(new MemoryStream(data)))
			{
				var args = new ImageEditorSavingEventArgs(image);
				ImageSaving?.Invoke(this, args);
				argument = args.Argument ?? "";
			}
		}

		protected override void Render(HtmlTextWriter writer)
		{
			writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
			writer.AddAttribute("data-argument", argument);
			writer.RenderBeginTag(HtmlTextWriterTag.Div);
			if (Page.Session[Key] is byte[] data)
			{
				writer.AddAttribute(HtmlTextWriterAttribute.Src, "data:image/png;base64," + Convert.ToBase64String(data));
				writer.RenderBeginTag(HtmlTextWriterTag.Img);
				writer.RenderEndTag();
				writer.Write("<br />");
			}
			writer.AddAttribute(HtmlTextWriterAttribute.Type, "button");
			writer.AddAttribute(HtmlTextWriterAttribute.Onclick, Page.ClientScript.GetPostBackEventReference(this, "Save"));
			writer.AddAttribute(HtmlTextWriterAttribute.Value, "Save");
			writer.RenderBeginTag(HtmlTextWriterTag.Input);
			writer.RenderEndTag();
			writer.RenderEndTag();
		}
	}
}
