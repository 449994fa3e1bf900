/*
 * Downloads text through a new WebClient on each call. The encoding and optional credentials are
 * set once on this object and copied to each client. Encoding defaults to UTF-8. Each WebClient is
 * disposed when its download returns.
 */
using System.Text;
using System.Net;
using System;

namespace Valravel.Implementation.Searcher {
    /// <summary>
    /// 资源加载类
    /// </summary>
    public class WebClienter : IDisposable {
        private Encoding encoding = Encoding.UTF8;
        private ICredentials credential;

        public ICredentials Credential {
            get { return credential; }
            set { credential = value; }
        }

        public Encoding Encoding {
            get { return encoding; }
            set { encoding = value; }
        }

        public string DownLoadString(Uri UriAddress) {
            using WebClient webclient = new WebClient();
            // With no credential set, the WebClient keeps its own default credentials.
            if(null != Credential) webclient.Credentials = Credential;
            webclient.Encoding = Encoding;

            return webclient.DownloadString(UriAddress);
        }

        public string DownLoadString(string UriAddress) {
            // new Uri throws for a relative or malformed address before any request is made.
            return DownLoadString(new Uri(UriAddress));
        }

        /// <summary>
        /// Only the two settings are cleared, since this class holds nothing else to release.
        /// </summary>
        public void Dispose() {
            Encoding = null;
            Credential = null;
        }
    }
}
