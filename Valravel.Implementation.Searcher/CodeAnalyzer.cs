/*
 * Downloads a page and pulls one value out of it. The query is URL-encoded with the named charset
 * and put into the uri format string. The page is decoded with the same charset through
 * WebClienter. The first capture group of the pattern's first match is returned, or a fixed
 * fallback string.
 */
using System.Text.RegularExpressions;
using System.Text;
using System.Web;

namespace Valravel.Implementation.Searcher {
    public class CodeAnalyzer {
        public static string Analyzer(string uri, string query, string pattern, string encoding) {
            // Without this provider, GetEncoding on .NET Core resolves only a few built-in
            // encodings and throws for most code-page names.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            using(WebClienter clienter = new WebClienter()) {
                clienter.Encoding = Encoding.GetEncoding(encoding);

                string result = clienter.DownLoadString(
                    string.Format(uri, HttpUtility.UrlEncode(query, Encoding.GetEncoding(encoding)))
                );

                Regex reg = new Regex(pattern,
                    RegexOptions.IgnoreCase | RegexOptions.Compiled
                    );
                Match match = reg.Match(result);

                // Group 0 is the whole match, so a count above one means the pattern has a capture
                // group.
                if(match.Success && match.Groups.Count > 1) {
                    return match.Groups[1].Value;
                }
            }

            return "[未分析到]";
        }
    }
}
