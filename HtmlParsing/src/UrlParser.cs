/*
 * Splits a URL string into protocol, site address, relative path and query arguments using plain
 * string splitting. Parse removes the protocol at the first colon and drops up to two leading
 * slashes. It then cuts the query off at "?" and takes the text before the first "/" as the site
 * address. Query values are grouped by argument name. Shapes it rejects throw a plain Exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Helpers;
using HtmlAgilityPack;

namespace HtmlParsing
{
    public class UrlParser
    {
        public static UrlInfo Parse(string url)
        {
            UrlInfo result = new UrlInfo();
            result.QueryArgs = new Dictionary<string, List<string>>();
            string[] arr;
            // Only the protocol, the site address and the argument names are lower-cased; the path
            // and the argument values keep their case.
            if (url.Contains(":"))
            {
                // Only the first colon ends the protocol, so a port number stays in the site address.
                arr = url.Split(new[] { ':' }, 2);
                if (arr.Length != 2) throw new Exception("Wrong URL format");
                result.Protocol = arr[0].Trim().ToLower();
                url = arr[1].Trim();
            }
            if (url.StartsWith("/")) url = url.Substring(1);
            if (url.StartsWith("/")) url = url.Substring(1);
            if (url.StartsWith("/")) throw new Exception("Wrong URL format");
            string firstPart = null, queryStringPart = null;
            // More than one "?" in the URL throws, so a query value cannot hold a "?".
            if (url.Contains("?"))
            {
                arr = url.Split('?');
                if (arr.Length == 1)
                {
                    firstPart = arr[0].Trim();
                }
                else if (arr.Length == 2)
                {
                    firstPart = arr[0].Trim();
                    queryStringPart = arr[1].Trim();
                }
                else throw new Exception("Wrong URL format");
            }
            else
            {
                firstPart = url;
            }
            if (!StringHelper.IsnullOrBlank(firstPart))
            {
                // With a "/", RelativePath is everything after the first slash. For example,
                // "Host/a/b" gives "a/b" and "Host/" gives an empty string. Without a slash
                // RelativePath is null. A blank part before "?" leaves both the site address and
                // the path null.
                if (firstPart.Contains("/"))
                {
                    arr = firstPart.Split('/');
                    if (arr.Length == 1)
                    {
                        result.SiteAddress = arr[0].Trim().ToLower();
                        result.RelativePath = string.Empty;
                    }
                    else if (arr.Length > 1)
                    {
                        result.SiteAddress = arr[0].Trim().ToLower();
                        result.RelativePath = string.Join("/", arr.Skip(1).ToArray());
                    }
                    else throw new Exception("Wrong URL format");
                }
                else
                {
                    result.SiteAddress = firstPart.ToLower();
                    result.RelativePath = null;
                }
            }
            if (!StringHelper.IsnullOrBlank(queryStringPart))
            {
                string[] queryStrParts = null;
                if (queryStringPart.Contains("&")) queryStrParts = queryStringPart.Split('&');
                else queryStrParts = new[] { queryStringPart };
                queryStrParts.ToList().ForEach(qsPart =>
                {
                    if (StringHelper.IsnullOrBlank(qsPart)) return;
                    // Every non-blank pair needs an "="; the first one ends the name, and any
                    // further "=" belong to the value. Empty pairs from "&&" are skipped.
                    if (!qsPart.Contains("=")) throw new Exception("Wrong URL format");
                    string[] arguments = qsPart.Split(new[] { '=' }, 2);
                    if (arguments.Length != 2) throw new Exception("Wrong URL format");
                    string argName = arguments[0].Trim().ToLower();
                    string argValue = arguments[1].Trim();
                    // Names that differ only in case share one list, and a value repeated under
                    // the same name is stored once. Values keep the order in which they first
                    // appear.
                    if (!result.QueryArgs.ContainsKey(argName))
                    {
                        result.QueryArgs.Add(argName, new List<string>());
                    }
                    if (!result.QueryArgs[argName].Contains(argValue)) result.QueryArgs[argName].Add(argValue);
                });
            }
            return result;
        }
    }

    /// <summary>
    /// Result of UrlParser.Parse. Parse always sets QueryArgs, even with no query. Protocol,
    /// SiteAddress and RelativePath can stay null when their part is absent.
    /// </summary>
    public class UrlInfo
    {

        public string Protocol { get; set; }
        public string SiteAddress { get; set; }
        public string RelativePath { get; set; }
        public Dictionary<string, List<string>> QueryArgs { get; set; }


    }
}
