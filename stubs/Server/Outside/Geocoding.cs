// Stand-in of Google's geocoding API (maps/api/geocode/json): the catalogue's addresses that match the typed text, within the asked bounds.
using System;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;
using Server.Seed;

namespace Server.Outside
{
    internal class Geocoding
    {
        private readonly Host _host;

        public Geocoding(Host host)
        {
            _host = host;
        }

        public void Handle(Exchange exchange, string path)
        {
            if (path != "maps/api/geocode/json")
            {
                exchange.Json(new JObject { ["results"] = new JArray(), ["status"] = "INVALID_REQUEST" }, 404);
                return;
            }
            // The key parameter is never read, so a request without one still gets results,
            // whereas Google answers such a request with status REQUEST_DENIED.
            var address = (exchange.Q("address") ?? "").Replace('+', ' ').Trim();
            if (address.Length == 0)
            {
                exchange.Json(new JObject { ["results"] = new JArray(), ["status"] = "INVALID_REQUEST", ["error_message"] = "Missing the 'address' parameter." });
                return;
            }
            var words = address.ToLowerInvariant().Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
            var bounds = Bounds(exchange.Q("bounds"));
            var found = _host.Catalogue.Addresses
                .Where(a => words.All(word => a.Address.ToLowerInvariant().Contains(word) || a.Zip == word))
                .OrderBy(a => bounds == null || Inside(a, bounds) ? 0 : 1)
                .Take(5)
                .ToList();
            exchange.Json(new JObject
            {
                ["results"] = new JArray(found.Select(Result)),
                ["status"] = found.Count > 0 ? "OK" : "ZERO_RESULTS"
            });
        }

        private static double[] Bounds(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }
            var numbers = text.Split(',', '|').Select(part =>
            {
                double value;
                return double.TryParse(part.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? (double?)value : null;
            }).ToList();
            if (numbers.Count != 4 || numbers.Any(n => n == null))
            {
                return null;
            }
            return new[] { Math.Min(numbers[0].Value, numbers[2].Value), Math.Min(numbers[1].Value, numbers[3].Value), Math.Max(numbers[0].Value, numbers[2].Value), Math.Max(numbers[1].Value, numbers[3].Value) };
        }

        private static bool Inside(SeedAddress address, double[] bounds)
        {
            return address.Lat >= bounds[0] && address.Lat <= bounds[2] && address.Lon >= bounds[1] && address.Lon <= bounds[3];
        }

        private static JObject Result(SeedAddress address)
        {
            var parts = address.Address.Split(',').Select(part => part.Trim()).ToList();
            var components = new JArray();
            if (parts.Count > 0)
            {
                components.Add(new JObject { ["long_name"] = parts[0], ["short_name"] = parts[0], ["types"] = new JArray("route") });
            }
            if (parts.Count > 1)
            {
                components.Add(new JObject { ["long_name"] = parts[parts.Count - 1], ["short_name"] = parts[parts.Count - 1], ["types"] = new JArray("locality", "political") });
            }
            if (!string.IsNullOrEmpty(address.Zip))
            {
                components.Add(new JObject { ["long_name"] = address.Zip, ["short_name"] = address.Zip, ["types"] = new JArray("postal_code") });
            }
            // location_type is always ROOFTOP and types always street_address here, whereas Google
            // varies both with how precise the match is; place_id is a hash of the address text,
            // not a Google place id.
            return new JObject
            {
                ["formatted_address"] = address.Address + (string.IsNullOrEmpty(address.Zip) ? "" : ", " + address.Zip),
                ["address_components"] = components,
                ["geometry"] = new JObject
                {
                    ["location"] = new JObject { ["lat"] = address.Lat, ["lng"] = address.Lon },
                    ["location_type"] = "ROOFTOP"
                },
                ["place_id"] = "seed-" + (uint)address.Address.Aggregate(17, (h, c) => unchecked(h * 31 + c)),
                ["types"] = new JArray("street_address")
            };
        }
    }
}
