// Stand-in for the host program's helper classes: string, random-number and page-element helpers.
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using WebView2.DevTools.Dom;

namespace Obsalin
{
    public static class StringHelper
    {
        public static string Left(string text, int length) => text.Substring(0, Math.Min(length, text.Length));

        public static string Right(string text, int length) => text.Substring(text.Length - Math.Min(length, text.Length));

        public static string GetBetween(this string text, string start, string end)
        {
            int from = text.IndexOf(start, StringComparison.Ordinal);
            if (from < 0) return "";
            from += start.Length;
            int to = text.IndexOf(end, from, StringComparison.Ordinal);
            return to < 0 ? "" : text.Substring(from, to - from);
        }

        /// <summary>The digits from the first <paramref name="initial"/> on, after the format's text without its braces.</summary>
        public static string FormatPhone(string text, string format, string initial)
        {
            string digits = new string(text.Where(char.IsDigit).ToArray());
            int from = digits.IndexOf(initial, StringComparison.Ordinal);
            if (from > 0) digits = digits.Substring(from);
            return (format ?? "").Replace("{", "").Replace("}", "") + digits;
        }

        public static string DecryptRSA(this string text, string xmlKey)
        {
            using (var rsa = new RSACryptoServiceProvider())
            {
                rsa.FromXmlString(xmlKey);
                return Encoding.UTF8.GetString(rsa.Decrypt(Convert.FromBase64String(text), false));
            }
        }
    }

    public class RandomGenerator
    {
        static readonly Random Random = new Random();

        public int RandomNumber(int min, int max) => Random.Next(min, max + 1);
    }

    public static class WebView2Helper
    {
        /// <summary>The element the XPath finds, or null; never throws.</summary>
        public static async Task<DomElement> FindElementSafe(WebView2DevToolsContext context, string xpath, bool wait)
        {
            try
            {
                return await context.WaitForXPathAsync(xpath, wait ? null : 0);
            }
            catch
            {
                return null;
            }
        }
    }
}
