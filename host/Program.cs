// The start: plays the part of the phone head project, which hands the app to the phone.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using ZensaLin.Client;
using ZensaLin.Controllers;

namespace ZensaLin.Host
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            if (args.Length > 0)
            {
                DataController.serverUrl = args[0];
            }
            Phone.Phone.Renderers[typeof(CustomWebView)] = view => ShowDocument(((CustomWebView)view).Uri);
            Phone.Phone.Run(() => new App());
        }

        /// <summary>
        /// The head project's renderer for CustomWebView: opens the document its Uri names, shipped
        /// beside the app, and shows its name and page count.
        /// </summary>
        private static string[] ShowDocument(string uri)
        {
            var path = Path.Combine(AppContext.BaseDirectory, uri);
            if (!File.Exists(path))
            {
                return new[] { "document: " + uri + " not found" };
            }
            var pages = Regex.Matches(File.ReadAllText(path), @"/Type\s*/Page\b").Count;
            return new[] { "document: " + uri + ", " + pages + (pages == 1 ? " page" : " pages") };
        }
    }
}
