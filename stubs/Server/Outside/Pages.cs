// Stand-in of the web pages the app opens or reads: the connectivity check page, the payment return pages, the review site, the utilities payment page, social group and share pages, and the partner's site.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Server.Seed;

namespace Server.Outside
{
    internal class Pages
    {
        private readonly Host _host;

        public Pages(Host host)
        {
            _host = host;
        }

        private static string Page(string title, string body)
        {
            return SocialNetworks.Page(title, body);
        }

        /// <summary>
        /// The connectivity check page (its body says "Success").
        /// </summary>
        public void Connectivity(Exchange exchange)
        {
            exchange.Html("<HTML><HEAD><TITLE>Success</TITLE></HEAD><BODY>Success</BODY></HTML>");
        }

        /// <summary>
        /// syvetor.com/payment/success|fail: where the payment pages return to.
        /// </summary>
        public void PaymentReturn(Exchange exchange, string path)
        {
            var paid = path.EndsWith("success");
            exchange.Html(Page("Payment", paid ? "<p>The payment is complete.</p>" : "<p>The payment was not made.</p>"));
        }

        /// <summary>
        /// The review site: a review form; the page after sending thanks for the review.
        /// </summary>
        public void Tripadvisor(Exchange exchange)
        {
            if (exchange.Method == "POST")
            {
                exchange.Html(Page("Review submitted", "<p>Thank you for your review! Your review has been submitted and will appear after moderation.</p>"));
                return;
            }
            exchange.Html(Page("Write a review", "<p>Rate your visit to Fenlenex Coffee House.</p>"
                + "<form method=\"post\"><input type=\"text\" name=\"rating\" value=\"5\"/><input type=\"text\" name=\"text\" value=\"Great coffee and friendly staff.\"/>"
                + "<input type=\"submit\" value=\"Submit your review\"/></form>"));
        }

        /// <summary>
        /// The utilities service's payment page (the app takes such links over before they load).
        /// </summary>
        public void NvService(Exchange exchange)
        {
            exchange.Html(Page("Payment of services", "<p>Order " + WebUtility.HtmlEncode(exchange.Q("order-id") ?? "") + ": "
                + WebUtility.HtmlEncode(exchange.Q("purchase-amount") ?? "") + "</p><p>" + WebUtility.HtmlEncode(exchange.Q("description") ?? "") + "</p>"));
        }

        /// <summary>
        /// Group, profile and share pages of the social networks.
        /// </summary>
        public void Social(Exchange exchange, string host, string path)
        {
            if (host == "connect.ok.ru" && path == "offer")
            {
                if (exchange.Method == "POST")
                {
                    exchange.Html(Page("OK", "<p>The link is shared.</p>"));
                    return;
                }
                exchange.Html(Page("OK", "<p>" + WebUtility.HtmlEncode(exchange.Q("title") ?? "") + "</p><p>" + WebUtility.HtmlEncode(exchange.Q("url") ?? "") + "</p>"
                    + "<form method=\"post\"><input type=\"submit\" value=\"Share\"/></form>"));
                return;
            }
            if (path == "sharer/sharer.php")
            {
                exchange.Html(Page("Facebook", "<p>Share " + WebUtility.HtmlEncode(exchange.Q("u") ?? "") + "</p><form method=\"post\"><input type=\"submit\" value=\"Post\"/></form>"));
                return;
            }
            if (path == "blank.html" || path == "connect/login_success.html" || path == "facebook_auth")
            {
                exchange.Html(Page("Signed in", "<p>You may return to the application.</p>"));
                return;
            }
            exchange.Html(Page(host + "/" + path, "<p>" + WebUtility.HtmlEncode(host + "/" + path) + "</p>"));
        }

        /// <summary>
        /// A page of the partner's site from the catalogue (by host and path).
        /// </summary>
        public bool Site(Exchange exchange, string host, string path)
        {
            var url = host + "/" + path;
            var page = (_host.Catalogue.SitePages ?? new List<SeedSitePage>()).FirstOrDefault(p =>
            {
                var address = p.Url.Substring(p.Url.IndexOf("://", StringComparison.Ordinal) + 3).TrimEnd('/');
                return address == url.TrimEnd('/');
            });
            if (page == null)
            {
                return false;
            }
            exchange.Html(Page(page.Title, page.Body));
            return true;
        }
    }
}
