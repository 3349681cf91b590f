using System.Text.RegularExpressions;
using Ganss.Xss;

namespace TORVINIA.MailCarrier.AuxLib
{
	/// <summary>
	/// Takes the parts of an HTML mail body that a page shows or edits.
	/// </summary>
	public class HtmlStripper
	{
		static readonly Regex Body = new Regex(@"<body[^>]*>(.*?)(</body>|$)", RegexOptions.IgnoreCase | RegexOptions.Singleline);

		/// <summary>
		/// The content of the body element, for the web editor; HTML without a body element is
		/// returned as it is.
		/// </summary>
		public string GetEditableHtml(string html)
		{
			Match match = Body.Match(html);
			return match.Success ? match.Groups[1].Value : html;
		}

		/// <summary>What StripBodyTag puts for each image the body loads from elsewhere (http/https).</summary>
		public string NoImageTag { get; set; } = "";

		static readonly Regex RemoteImage = new Regex(@"<img\b[^>]*\bsrc\s*=\s*[""']?https?:[^>]*>", RegexOptions.IgnoreCase);

		/// <summary>
		/// The body's content for showing inside a page: the body element's content without what
		/// runs script (StripScripts), with images from elsewhere replaced by NoImageTag.
		/// </summary>
		public string StripBodyTag(string html)
		{
			return RemoteImage.Replace(StripScripts(GetEditableHtml(html)), NoImageTag);
		}

		/// <summary>
		/// A mail's HTML without what runs script in the page that shows it (script elements, event
		/// handler attributes, javascript: links): HtmlSanitizer's safe tags and attributes, with
		/// the mail's own links (mailto:) and inline parts (cid:) kept.
		/// </summary>
		public string StripScripts(string html)
		{
			HtmlSanitizer sanitizer = new HtmlSanitizer();
			sanitizer.AllowedSchemes.Add("mailto");
			sanitizer.AllowedSchemes.Add("cid");
			return sanitizer.Sanitize(html);
		}

		/// <summary>The HTML with the images it loads from elsewhere (which tell a sender the mail was read) replaced by NoImageTag.</summary>
		public string StripMailReadImageTag(string html)
		{
			return RemoteImage.Replace(html, NoImageTag);
		}
	}
}
