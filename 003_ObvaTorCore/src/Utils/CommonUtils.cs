/*
 * Static helpers for UTF-8 and hex conversions between strings and bytes, reading whole streams,
 * timing code with a trace message, culture-invariant date and GUID parsing, flattening taxonomy
 * trees, language code lookup, and quoting a string as a JavaScript literal. The only shared state
 * is the read-only hex digit table, so each call stands alone.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using ObvaTor.Core.Model;

namespace ObvaTor.Core.Utils
{
    public static class CommonUtils
    {
        /// <summary>
        /// Plain result record for a taxonomy upload: outcome flag, taxonomy name and error text.
        /// </summary>
        public struct TaxUploadResult
        {
            public bool Success;
            public string TaxonomyName;
            public string ErrorMessage;
        }

        public static byte[] StringToUtf8Bytes(string str)
        {
            Encoder encoder = Encoding.UTF8.GetEncoder();
            // Four bytes per char is always enough room for the UTF-8 form, so one Convert call
            // completes; the buffer is then trimmed to the bytes used, so "é" fills 2 of 4.
            byte[] buffer = new byte[str.Length * 4];
            Int32 byteUsed, charUsed;
            bool completed;

            encoder.Convert(str.ToCharArray(), 0, str.Length, buffer, 0, buffer.Length, true, out charUsed, out byteUsed, out completed);
            if (!completed)
                throw new Exception("Cannot convert string to UTF8 bytes");

            Array.Resize(ref buffer, byteUsed);
            return buffer;
        }

        /// <summary>
        /// Lowercase hex digits indexed by nibble value, so BytesToHex output is lowercase.
        /// </summary>
        private static readonly char[] HexTable = { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'a', 'b', 'c', 'd', 'e', 'f' };

        public static byte[] HexToBytes(string hexStr)
        {
            // In an odd-length string, the last digit goes alone into the final byte, so "abc"
            // gives 0xab, 0x0c; any non-hex character throws ArgumentException.
            bool oddStringSize = (hexStr.Length % 2) != 0;
            byte[] data = new byte[hexStr.Length / 2 + (oddStringSize ? 1 : 0)];

            for (int i = 0; i < hexStr.Length / 2; i++)
            {
                data[i] = (byte)((HexCharToByte(hexStr[2 * i]) << 4) | HexCharToByte(hexStr[2 * i + 1]));
            }

            if (oddStringSize)
            {
                data[data.Length - 1] = HexCharToByte(hexStr[hexStr.Length - 1]);
            }

            return data;
        }

        private static byte HexCharToByte(char ch)
        {
            if ((ch >= '0') && (ch <= '9')) return (byte)(ch - '0');
            if ((ch >= 'a') && (ch <= 'f')) return (byte)(ch - 'a' + 10);
            if ((ch >= 'A') && (ch <= 'F')) return (byte)(ch - 'A' + 10);
            throw new ArgumentException();
        }

        public static string BytesToHex(byte[] data)
        {
            // Two digits per byte, high nibble first, so 0x3F becomes "3f"; an empty array gives
            // an empty string.
            StringBuilder result = new StringBuilder(data.Length * 2);

            foreach (byte b in data)
            {
                result.Append(HexTable[(b >> 4) & 0xF]);
                result.Append(HexTable[(b) & 0xF]);
            }

            return result.ToString();
        }

        public static string Utf8BytesToText(byte[] bytes)
        {
            Decoder decoder = Encoding.UTF8.GetDecoder();
            char[] buffer = new char[bytes.Length * 4];
            int byteUsed, charUsed;
            bool completed;

            decoder.Convert(bytes, 0, bytes.Length, buffer, 0, buffer.Length, true, out byteUsed, out charUsed, out completed);
            if (!completed)
                throw new Exception("Cannot convert bytes to string");

            return new string(buffer, 0, charUsed);
        }

        public static byte[] ReadToEnd(Stream stream)
        {
            // A seekable stream's length presizes the memory stream, capped at Int32.MaxValue;
            // otherwise the memory stream grows from zero. Reading goes on from the current
            // position in 1024-byte chunks until Read returns 0.
            int length = stream.CanSeek ? (stream.Length <= Int32.MaxValue ? (int)stream.Length : Int32.MaxValue) : 0;
            byte[] buffer = new byte[1024];
            using (MemoryStream memStream = new MemoryStream(length))
            {
                int count;
                while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
                    memStream.Write(buffer, 0, count);

                return memStream.ToArray();
            }
        }

        public static string ReadToEndAsString(Stream stream)
        {
            // Disposing the reader also closes the given stream.
            using (var sr = new StreamReader(stream))
            {
                return sr.ReadToEnd();
            }
        }

        /// <summary>
        /// A name starting with "#" is replaced by the file name without extension, so "#1" with
        /// "data/geo.rdf" gives "geo"; other names are returned unchanged.
        /// </summary>
        public static string FixTaxonomyName(string originalName, string fileName)
        {
            if (originalName.StartsWith("#"))
                return Path.GetFileNameWithoutExtension(fileName);

            return originalName;
        }

        /// <summary>
        /// The stopwatch stops even if the code throws, but then the exception propagates and
        /// nothing is logged or returned. Under one second the time is logged in whole
        /// milliseconds, so 999.7 ms shows as 999; otherwise it is logged in fractional seconds. A
        /// null or empty codeId skips only the logging.
        /// </summary>
        public static TimeSpan TracePerformance(Action code, string codeId)
        {
            Stopwatch sw = new Stopwatch();

            sw.Start();

            try
            {
                code();
            }
            finally
            {
                sw.Stop();
            }

            TimeSpan elapsed = sw.Elapsed;

            if (!String.IsNullOrEmpty(codeId))
            {
                if (elapsed.TotalMilliseconds < 1000.0)
                    Trace.Message("{0} milliseconds spent in [{1}]", (long)elapsed.TotalMilliseconds, codeId);
                else
                    Trace.Message("{0} seconds spent in [{1}]", elapsed.TotalSeconds, codeId);
            }

            return elapsed;
        }

        /// <summary>
        /// Marked as non-user code, so a debugger using Just My Code steps over it and the
        /// exceptions it catches.
        /// </summary>
        [DebuggerNonUserCode]
        public static bool TryParse(string guidStr, out Guid guid)
        {
            // Malformed or out-of-range text yields false and Guid.Empty; a null string raises
            // ArgumentNullException, which is not caught.
            try
            {
                guid = new Guid(guidStr);
                return true;
            }
            catch (FormatException)
            {
                guid = Guid.Empty;
                return false;
            }
            catch (OverflowException)
            {
                guid = Guid.Empty;
                return false;
            }
        }

        public static string[] SplitMultiValString(string str)
        {
            // Empty pieces are dropped, so leading, trailing or doubled separators add no entries.
            return str.Split(new[] { Constants.MultivalStringSeparator }, StringSplitOptions.RemoveEmptyEntries);
        }

        public static bool TryParseDateCI(string str, out DateTime result)
        {
            // Parses in the invariant culture; a string holding only a time gets the minimum date
            // rather than today's date.
            return DateTime.TryParse(
                str,
                CultureInfo.InvariantCulture,
                DateTimeStyles.NoCurrentDateDefault,
                out result);
        }

        /// <summary>
        /// Throws FormatException on text it cannot read; it reads the invariant-culture form that
        /// DateToStringCI writes.
        /// </summary>
        public static DateTime ParseDateCI(string str)
        {
            return DateTime.Parse(str, CultureInfo.InvariantCulture, DateTimeStyles.None);
        }

        public static string DateToStringCI(DateTime date)
        {
            return date.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Appends every descendant of root depth-first, each node before its children, without
        /// root itself.
        /// </summary>
        public static void CollectChildNodes(TaxonomyNode root, List<TaxonomyNode> list)
        {
            foreach (TaxonomyNode node in root.Nodes)
            {
                list.Add(node);
                CollectChildNodes(node, list);
            }
        }

        public static string LanguageAsTwoLetterISOId(string lang)
        {
            try
            {
                // A culture name like "en-US" gives "en"; an unknown or null name throws an
                // ArgumentException subtype, which is caught here to return null.
                CultureInfo cultureInfo = CultureInfo.GetCultureInfo(lang);
                return cultureInfo.TwoLetterISOLanguageName;
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        public static string EncodeJsString(string s)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("\"");
            if (s != null)
            {
                foreach (char c in s)
                {
                    switch (c)
                    {
                        case '\"':
                            sb.Append("\\\"");
                            break;
                        case '\\':
                            sb.Append("\\\\");
                            break;
                        case '\b':
                            sb.Append("\\b");
                            break;
                        case '\f':
                            sb.Append("\\f");
                            break;
                        case '\n':
                            sb.Append("\\n");
                            break;
                        case '\r':
                            sb.Append("\\r");
                            break;
                        case '\t':
                            sb.Append("\\t");
                            break;
                        default:
                            if (c < 32 || c > 127)
                            {
                                sb.AppendFormat("\\u{0:X04}", (int)c);
                            }
                            else
                            {
                                sb.Append(c);
                            }
                            break;
                    }
                }
            }
            sb.Append("\"");
            return sb.ToString();
        }

        public static List<TaxonomyNode> GetChildNodes(TaxonomyNode node)
        {
            var nodeList = new List<TaxonomyNode>();
            AddChildNodes(node, nodeList);
            return nodeList;
        }

        /// <summary>
        /// Same order as GetChildNodes but with node itself first; for example, A with children B
        /// (holding C) and D gives A, B, C, D.
        /// </summary>
        public static List<TaxonomyNode> GetAllNodes(TaxonomyNode node)
        {
            var nodeList = new List<TaxonomyNode>();
            nodeList.Add(node);
            AddChildNodes(node, nodeList);
            return nodeList;
        }

        private static void AddChildNodes(TaxonomyNode node, List<TaxonomyNode> nodes)
        {
            foreach (TaxonomyNode item in node.Nodes)
            {
                nodes.Add(item);
                AddChildNodes(item, nodes);
            }
        }
    }
}
