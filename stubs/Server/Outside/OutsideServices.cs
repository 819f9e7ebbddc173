// Stand-in routing of the outside services: /{original host}/{path} goes to the stand-in of that host.
using System;
using System.Linq;

namespace Server.Outside
{
    internal class OutsideServices
    {
        private readonly Host _host;
        private readonly Stripe _stripe;
        private readonly Payeezy _payeezy;
        private readonly UsaEpay _usaEpay;
        private readonly Best2Pay _best2Pay;
        private readonly YandexMoney _yandex;
        private readonly Geocoding _geocoding;

        public Pages Pages { get; private set; }

        public OutsideServices(Host host)
        {
            _host = host;
            _stripe = new Stripe(host);
            _payeezy = new Payeezy(host);
            _usaEpay = new UsaEpay(host);
            _best2Pay = new Best2Pay(host);
            _yandex = new YandexMoney(host);
            _geocoding = new Geocoding(host);
            Pages = new Pages(host);
        }

        public void Handle(Exchange exchange, string host)
        {
            host = host.ToLowerInvariant();
            var path = string.Join("/", exchange.Segments.Skip(1));
            var social = _host.Social;
            switch (host)
            {
                case "api.stripe.com":
                    _stripe.Handle(exchange, path);
                    return;
                case "api-cert.payeezy.com":
                case "api.payeezy.com":
                    _payeezy.Handle(exchange, path);
                    return;
                case "sandbox.usaepay.com":
                case "secure.usaepay.com":
                case "www.usaepay.com":
                    _usaEpay.Handle(exchange, path);
                    return;
                case "test.best2pay.net":
                case "pay.best2pay.net":
                    _best2Pay.Handle(exchange, path);
                    return;
                case "m.demomoney.yandex.ru":
                case "m.money.yandex.ru":
                    _yandex.Handle(exchange, host, path);
                    return;
                case "syvetor.com":
                case "www.syvetor.com":
                    Pages.PaymentReturn(exchange, path);
                    return;
                case "www.apple.com":
                case "captive.apple.com":
                    Pages.Connectivity(exchange);
                    return;
                case "maps.googleapis.com":
                    _geocoding.Handle(exchange, path);
                    return;
                case "payments.nvservice.ru":
                    Pages.NvService(exchange);
                    return;
                case "www.tripadvisor.com":
                case "www.tripadvisor.ru":
                    Pages.Tripadvisor(exchange);
                    return;
                case "api.vk.com":
                    social.Vk(exchange, path.StartsWith("method/") ? path.Substring(7) : path);
                    return;
                case "oauth.vk.com":
                    if (path == "authorize")
                    {
                        social.SignIn(exchange, "vk", "VK");
                        return;
                    }
                    break;
                case "graph.facebook.com":
                    var graphPath = path.StartsWith("v") && path.Contains("/") && char.IsDigit(path[1]) ? path.Substring(path.IndexOf('/') + 1) : path;
                    social.Facebook(exchange, graphPath);
                    return;
                case "www.facebook.com":
                case "m.facebook.com":
                    if (path == "dialog/oauth" || path.EndsWith("/dialog/oauth"))
                    {
                        social.SignIn(exchange, "fb", "Facebook");
                        return;
                    }
                    break;
                case "www.googleapis.com":
                    social.Google(exchange, path);
                    return;
                case "accounts.google.com":
                    if (path == "o/oauth2/v2/auth")
                    {
                        social.SignIn(exchange, "google", "Google");
                        return;
                    }
                    break;
                case "api.instagram.com":
                    social.Instagram(exchange, path);
                    return;
                case "www.instagram.com":
                case "instagram.com":
                    if (path.TrimEnd('/') == "oauth/authorize")
                    {
                        social.SignIn(exchange, "ig", "Instagram");
                        return;
                    }
                    break;
                case "api.ok.ru":
                    social.Odnoklassniki(exchange, path);
                    return;
                case "connect.ok.ru":
                    if (path == "oauth/authorize")
                    {
                        social.SignIn(exchange, "ok", "OK");
                        return;
                    }
                    break;
            }
            if (Pages.Site(exchange, host, path))
            {
                return;
            }
            if (host.Contains("vk.com") || host.Contains("facebook.com") || host.Contains("instagram.com") || host.Contains("ok.ru") || host == "rewards.example")
            {
                Pages.Social(exchange, host, path);
                return;
            }
            exchange.Text("No stand-in answers for " + host + "/" + path, "text/plain; charset=utf-8", 404);
        }
    }
}
