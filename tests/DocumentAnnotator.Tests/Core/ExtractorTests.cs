/*
 * Checks the text extractor: plain text and HTML bytes become text, with markup, scripts, styles
 * and comments dropped and entities decoded. Content types and extensions it does not support are
 * refused.
 */
using System;
using System.Text;
using ObvaTor.Filter;
using Xunit;

namespace DocumentAnnotator.Tests.Core
{
    public class ExtractorTests
    {
        [Fact]
        public void PlainTextAndHtmlBecomeTextWithoutScriptsAndStyles()
        {
            Assert.Equal("Grüße aus Köln", Extractor.Extract(Encoding.UTF8.GetBytes("Grüße aus Köln"), "text/plain; charset=utf-8"));

            byte[] html = Encoding.UTF8.GetBytes("<html><head><style>p { color: red }</style><SCRIPT type=\"text/javascript\">paris()</script ></head><body><p>Fish &amp; chips</p><!-- <b>hidden</b> --><br/>&lt;tasty&gt;</body></html>");
            string text = Extractor.ExtractFromFileAsReader(html, ".html").ReadToEnd();
            // Runs of spaces are collapsed before comparing, so the test fixes only the words and
            // their order, not how block elements are spaced.
            Assert.Equal("Fish & chips <tasty>", string.Join(" ", text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)));
            // The content-type path must give exactly the same text as the extension path.
            Assert.Equal(text, Extractor.Extract(html, "text/html"));
        }

        [Fact]
        public void UnsupportedTypesAreRefused()
        {
            Assert.False(Extractor.IsContentTypeSupported("application/pdf"));
            Assert.False(Extractor.IsExtensionSupported(".pdf"));
            // Extension checks ignore case.
            Assert.True(Extractor.IsExtensionSupported(".TXT"));
            Assert.Throws<NotSupportedException>(() => Extractor.Extract(new byte[] { 1, 2 }, "application/pdf"));
        }
    }
}
