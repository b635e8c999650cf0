/*
 * Text filter: turns a document body into plain text for profiling. Plain text (UTF-8) and HTML
 * (tags and the content of script and style elements dropped, entities decoded) are supported;
 * anything else is refused.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using ObvaTor.Core.Utils;

namespace ObvaTor.Filter
{
    public static class Extractor
    {
        /// <summary>
        /// The alternatives are tried in order: comments, then script or style elements together
        /// with their content (\1 requires the same closing tag), then any other tag. Singleline
        /// lets a match cross line breaks. For example,
        /// "&lt;p&gt;a&lt;script&gt;x&lt;/script&gt;b&lt;/p&gt;" becomes " a b ".
        /// </summary>
        private static readonly Regex HtmlTag = new Regex(@"<!--.*?-->|<(script|style)\b[^>]*>.*?</\1\s*>|<[^>]*>",
            RegexOptions.Singleline | RegexOptions.IgnoreCase);

        public static bool IsContentTypeSupported(string contentType)
        {
            return GetKind(contentType) != null;
        }

        public static bool IsExtensionSupported(string extension)
        {
            return KindOfExtension(extension) != null;
        }

        /// <summary>
        /// Throws NotSupportedException for types other than plain text and HTML; callers can check
        /// IsContentTypeSupported first.
        /// </summary>
        public static string Extract(byte[] body, string contentType)
        {
            return ToText(body, GetKind(contentType), contentType);
        }

        public static TextReader ExtractAsReader(byte[] body, string contentType)
        {
            return new StringReader(Extract(body, contentType));
        }

        public static TextReader ExtractFromStreamAsReader(Stream stream, string contentType)
        {
            return ExtractAsReader(CommonUtils.ReadToEnd(stream), contentType);
        }

        public static TextReader ExtractFromFileAsReader(byte[] body, string extension)
        {
            return new StringReader(ToText(body, KindOfExtension(extension), extension));
        }

        public static TextReader ExtractFromFileStream(Stream stream, string extension)
        {
            return ExtractFromFileAsReader(CommonUtils.ReadToEnd(stream), extension);
        }

        private static string ToText(byte[] body, string kind, string type)
        {
            if (kind == null)
            {
                throw new NotSupportedException("Unsupported document type: " + type);
            }
            // The body is always decoded as UTF-8, and any charset parameter in the content type
            // is ignored.
            string text = Encoding.UTF8.GetString(body);
            if (kind == "text/html")
            {
                // Each tag becomes a space so words on either side stay apart. Entities are
                // decoded after stripping, so "&lt;b&gt;" survives as the text "<b>".
                text = WebUtility.HtmlDecode(HtmlTag.Replace(text, " "));
            }
            return text;
        }

        private static string GetKind(string contentType)
        {
            if (string.IsNullOrEmpty(contentType))
            {
                return null;
            }
            // Parameters after ";" are dropped and case is ignored, so "Text/HTML; charset=utf-8"
            // gives "text/html".
            string kind = contentType.Split(';')[0].Trim().ToLowerInvariant();
            return kind == "text/plain" || kind == "text/html" ? kind : null;
        }

        private static string KindOfExtension(string extension)
        {
            // A null extension counts as empty, and leading dots are trimmed, so ".HTML" matches
            // "html".
            switch ((extension ?? string.Empty).TrimStart('.').ToLowerInvariant())
            {
                case "txt":
                    return "text/plain";
                case "htm":
                case "html":
                    return "text/html";
                default:
                    return null;
            }
        }
    }
}
