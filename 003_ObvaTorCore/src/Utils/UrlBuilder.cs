using System;
using System.Collections.Generic;

namespace ObvaTor.Core.Utils {
    /// <summary>
    /// URL Builder. Based on System.UriBuilder class, but uses a Dictionary to easier work with url querystrings  
    /// </summary>
    public class UrlBuilder : UriBuilder {
        private Dictionary<string, string> _queryString = null;

        /// <summary>
        /// Returns a dictionary of all query strings 
        /// </summary>
        public Dictionary<string, string> QueryString {
            get {
                if (_queryString == null) {
                    _queryString = new Dictionary<string, string>();
                    PopulateQueryString();
                }
                return _queryString;
            }
        }

        /// <summary>
        /// Gets or sets the page name of the request 
        /// </summary>
        public string PageName {
            get {
                string pathString = this.Path;
                return pathString.Substring(pathString.LastIndexOf("/") + 1);
            }
            set {
                string pathString = this.Path;
                pathString = pathString.Substring(0, pathString.LastIndexOf("/"));
                this.Path = pathString + "/" + value;
            }
        }

        #region Constructors 

        public UrlBuilder() : base() { }

        public UrlBuilder(string uri) : base(uri) { }

        public UrlBuilder(Uri uri) : base(uri) { }

        public UrlBuilder(string schemeName, string hostName) : base(schemeName, hostName) { }

        public UrlBuilder(string scheme, string host, int portNumber) : base(scheme, host, portNumber) { }

        public UrlBuilder(string scheme, string host, int port, string pathValue) : base(scheme, host, port, pathValue) { }

        public UrlBuilder(string scheme, string host, int port, string path, string extraValue) : base(scheme, host, port, path, extraValue) { }

        public UrlBuilder(System.Web.UI.Page page) : base(page.Request.Url.AbsoluteUri) { }

        #endregion

        #region Public Methods

        /// <summary>
        /// Creates a URL string based on the property information 
        /// </summary>
        public new string ToString() {
            GetQueryString();

            return this.Uri.AbsoluteUri;
        }

        /// <summary>
        /// Navigates to URL 
        /// </summary> 
        public void Navigate() {
            _Navigate(true);
        }

        /// <summary>
        /// Navigates to URL, optionally ending the response stream
        /// </summary> 
        /// <param name="endResponse">indicates whether to end the response stream</param>
        public void Navigate(Boolean endResponse) {
            _Navigate(endResponse);
        }

        private void _Navigate(Boolean endResponse) {
            String tmpUrl = ToString();

            System.Web.HttpContext.Current.Response.Redirect(tmpUrl, endResponse);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Reads the query string of the URL and populates it to the private member
        /// </summary>
        private void PopulateQueryString() {
            string queryStr = Query;

            if (queryStr == string.Empty || queryStr == null) {
                ;
            }
            else {
                // Remove the "?" from the query string 
                queryStr = queryStr.Substring(1);

                // Remove all items from the current QueryStrings collection 
                _queryString.Clear();

                // Split the query strings into the individual name/value pairs 
                string[] queryStringPairs = queryStr.Split('&');
                foreach (string queryStringPair in queryStringPairs) {
                    // Split the name/value pair 
                    string[] queryStringItems = queryStringPair.Split(new[] { '=' }, 2);

                    // If the array doesn't contain at least two items, then just skip it 
                    if (queryStringItems.Length < 2)
                        continue;

                    // Add the query string to the QueryStrings collection 
                    _queryString[queryStringItems[0]] = queryStringItems[1];
                }
            }
        }

        /// <summary>
        /// Reads the Query string name-value collection and populates it to the actual Query string property of UriBuilder class 
        /// </summary>
        private void GetQueryString() {
            int arrayCount = QueryString.Count;

            String[] Keys = new String[arrayCount];
            String[] Values = new String[arrayCount];
            String[] qstring = new String[arrayCount];

            _queryString.Keys.CopyTo(Keys, 0);
            _queryString.Values.CopyTo(Values, 0);

            for (int i = 0; i < arrayCount; i++) {
                qstring[i] = Keys[i] + "=" + Values[i];
            }

            // Set the new query string, delimited by the ampersand 
            this.Query = string.Join("&", qstring);
        }

        #endregion
    }
}
