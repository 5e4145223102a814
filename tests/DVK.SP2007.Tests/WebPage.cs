/*
 * Acts as a browser over HTTP against the running site. Get loads a page and keeps its HTML. Click
 * and PostBack read the form's fields from that HTML, overlay the caller's values and post to the
 * form's action. Send carries the cookies from one request to the next. Html only changes on a
 * 200, so after a 302 the next post still uses the page before it. Site opens the same SharePoint
 * site the server uses, so tests can check what the pages stored.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Microsoft.SharePoint;

namespace DVK.SP2007.Tests
{
    /// <summary>
    /// A browser's part over HTTP against the running example: GET a page, then post its form back
    /// with the view state, event validation and the values of its fields, as a browser does.
    /// </summary>
    public class WebPage
    {
        /// <summary>
        /// The base that Get puts in front of every path.
        /// </summary>
        public const string SiteUrl = "http://127.0.0.1:8080";
        /// <summary>
        /// The Host header to send, or null to keep the one taken from the URL.
        /// </summary>
        private readonly string _host;
        /// <summary>
        /// Shared by all requests, so cookies set by one response go with the next. ForgetSession
        /// replaces it.
        /// </summary>
        private CookieContainer _cookies = new CookieContainer();
        /// <summary>
        /// Set only by Get. Post actions are resolved against it, so a post that follows a post
        /// still resolves against the page last fetched with Get.
        /// </summary>
        private string _url;

        /// <summary>A browser of the example's site, or of the site named by the host header given.</summary>
        public WebPage(string host = null)
        {
            _host = host;
        }

        public string Html { get; private set; }
        public int Status { get; private set; }
        public string Location { get; private set; }

        /// <summary>The example's site, as the web server sees it.</summary>
        public static SPSite Site()
        {
            // The variables are set before the site is opened. They point it at the repository's
            // state folder and setup path, with a fixed user and the server's URL.
            Environment.SetEnvironmentVariable("SHAREPOINT_STATEFOLDER", Path.Combine(TestSite.RepositoryRoot, ".state", "sites"));
            Environment.SetEnvironmentVariable("SHAREPOINT_SETUPPATH", Path.Combine(TestSite.RepositoryRoot, "001_DVKSP2007", "12"));
            Environment.SetEnvironmentVariable("SHAREPOINT_USER", "DVK\\mari");
            Environment.SetEnvironmentVariable("SHAREPOINT_SITEURL", SiteUrl);
            return new SPSite(SiteUrl);
        }

        public WebPage Get(string url)
        {
            _url = SiteUrl + url;
            return Send(_url, null);
        }

        /// <summary>Drops the cookies, as when the session has expired.</summary>
        public void ForgetSession()
        {
            _cookies = new CookieContainer();
        }

        /// <summary>Posts the form as a click on the named submit button.</summary>
        public WebPage Click(string button, params string[] fields)
        {
            Dictionary<string, string> form = Fields();
            // Posts the button's value under its name, as a browser does for the clicked button
            // only. The pattern needs value right after name, and gives "" when no such tag is
            // found.
            form[button] = Regex.Match(Html, "name=\"" + Regex.Escape(button) + "\" value=\"([^\"]*)\"").Groups[1].Value;
            return Post(form, fields);
        }

        /// <summary>Posts the form as the auto postback of the named control.</summary>
        public WebPage PostBack(string eventTarget, params string[] fields)
        {
            Dictionary<string, string> form = Fields();
            // ASP.NET reads __EVENTTARGET to raise the named control's postback event.
            form["__EVENTTARGET"] = eventTarget;
            return Post(form, fields);
        }

        private WebPage Post(Dictionary<string, string> form, string[] fields)
        {
            // The fields arrive as name, value pairs. A trailing name without a value is ignored,
            // e.g. ("a","1","b") posts only a=1.
            for (int i = 0; i + 1 < fields.Length; i += 2)
            {
                form[fields[i]] = fields[i + 1];
            }
            // The action comes from the first form tag and is HTML-decoded, since the attribute
            // may hold &amp;.
            string action = HttpUtility.HtmlDecode(Regex.Match(Html, "<form[^>]*action=\"([^\"]*)\"").Groups[1].Value);
            // Names and values are URL-encoded one by one, so & or = inside a value cannot split a
            // field.
            string body = string.Join("&", form.Select(f => HttpUtility.UrlEncode(f.Key) + "=" + HttpUtility.UrlEncode(f.Value)));
            return Send(new Uri(new Uri(_url), action).ToString(), body);
        }

        private WebPage Send(string url, string body)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.CookieContainer = _cookies;
            if (_host != null)
            {
                request.Host = _host;
            }
            // Redirects are not followed, so a test can see the 302 and its Location.
            request.AllowAutoRedirect = false;
            if (body != null)
            {
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                byte[] data = Encoding.UTF8.GetBytes(body);
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
            }
            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException ex) when (ex.Response != null)
            {
                // Error statuses arrive as a WebException. Taking its response lets the status
                // checks below handle them; a failure with no response still throws.
                response = (HttpWebResponse)ex.Response;
            }
            using (response)
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                Status = (int)response.StatusCode;
                Location = response.Headers["Location"];
                string html = reader.ReadToEnd();
                // A 200 replaces Html. A 302 keeps the previous page and only records Location.
                // Any other status throws with the body.
                if (Status == 200)
                {
                    Html = html;
                }
                else if (Status != 302)
                {
                    throw new InvalidOperationException("HTTP " + Status + ": " + html);
                }
            }
            return this;
        }

        /// <summary>The form's fields as a browser would post them, submit buttons left out.</summary>
        public Dictionary<string, string> Fields()
        {
            // A later field with the same name overwrites an earlier one.
            Dictionary<string, string> form = new Dictionary<string, string>();
            foreach (Match input in Regex.Matches(Html, "<input([^>]*)/?>"))
            {
                string name = Attribute(input.Value, "name");
                string type = Attribute(input.Value, "type") ?? "text";
                // Inputs without a type count as text. Nameless inputs, submit buttons and
                // unchecked checkboxes are skipped. The checked test looks for the word anywhere
                // in the tag.
                if (name == null || type == "submit" || (type == "checkbox" && !input.Value.Contains("checked")))
                {
                    continue;
                }
                // A checked checkbox posts "on" whatever its value attribute says. Other inputs
                // post their value, or an empty string.
                form[name] = type == "checkbox" ? "on" : Attribute(input.Value, "value") ?? string.Empty;
            }
            foreach (Match select in Regex.Matches(Html, "<select([^>]*)>(.*?)</select>", RegexOptions.Singleline))
            {
                List<KeyValuePair<string, bool>> options = Options(select.Value);
                if (options.Count > 0)
                {
                    // A select posts its first option marked selected="selected", or its first
                    // option when none is marked. A select with no options is left out.
                    form[Attribute(select.Groups[1].Value, "name")] = options.FirstOrDefault(o => o.Value).Key ?? options[0].Key;
                }
            }
            foreach (Match area in Regex.Matches(Html, "<textarea([^>]*)>(.*?)</textarea>", RegexOptions.Singleline))
            {
                // Leading line breaks are dropped, as an HTML parser drops the newline right after
                // the opening tag.
                form[Attribute(area.Groups[1].Value, "name")] = HttpUtility.HtmlDecode(area.Groups[2].Value).TrimStart('\r', '\n');
            }
            return form;
        }

        public string Value(string name)
        {
            string value;
            // Returns null when the form has no such field.
            return Fields().TryGetValue(name, out value) ? value : null;
        }

        /// <summary>The option values of the named select.</summary>
        public List<string> OptionValues(string name)
        {
            Match select = Regex.Match(Html, "<select[^>]*name=\"" + Regex.Escape(name) + "\"[^>]*>(.*?)</select>", RegexOptions.Singleline);
            return Options(select.Value).Select(o => o.Key).ToList();
        }

        /// <summary>The option texts of the named select.</summary>
        public List<string> OptionTexts(string name)
        {
            Match select = Regex.Match(Html, "<select[^>]*name=\"" + Regex.Escape(name) + "\"[^>]*>(.*?)</select>", RegexOptions.Singleline);
            // Only options whose text contains no markup match. Their text is HTML-decoded.
            return Regex.Matches(select.Value, "<option[^>]*>([^<]*)</option>").Cast<Match>().Select(m => HttpUtility.HtmlDecode(m.Groups[1].Value)).ToList();
        }

        /// <summary>The text of the element with the given id, markup removed.</summary>
        public string Text(string id)
        {
            // The \1 matches a closing tag with the element's own name, and the lazy match stops
            // at the first such tag.
            Match element = Regex.Match(Html, "<(\\w+)[^>]*id=\"" + Regex.Escape(id) + "\"[^>]*>(.*?)</\\1>", RegexOptions.Singleline);
            // Inner tags become spaces so neighbouring words stay apart. Entities are then decoded
            // and the ends trimmed.
            return HttpUtility.HtmlDecode(Regex.Replace(element.Groups[2].Value, "<[^>]+>", " ")).Trim();
        }

        private static List<KeyValuePair<string, bool>> Options(string select)
        {
            // An option without a value attribute gets an empty value. It counts as selected only
            // when the tag holds selected="selected".
            return Regex.Matches(select, "<option([^>]*)>").Cast<Match>()
                .Select(o => new KeyValuePair<string, bool>(Attribute(o.Value, "value") ?? string.Empty, o.Value.Contains("selected=\"selected\"")))
                .ToList();
        }

        private static string Attribute(string tag, string name)
        {
            // Finds only double-quoted attributes that follow whitespace, and returns null when
            // the attribute is absent.
            Match match = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"");
            return match.Success ? HttpUtility.HtmlDecode(match.Groups[1].Value) : null;
        }
    }
}
