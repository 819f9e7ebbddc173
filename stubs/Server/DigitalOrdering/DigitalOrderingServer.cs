// Stand-in of the partner's digital-ordering server (/do/digitalordering/api/v1/{type}): processes and zones, the menu with modifiers, checkout with its sums and minimums, and order states.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;
using Server.Seed;

namespace Server.DigitalOrdering
{
    public class DigitalOrderingServer
    {
        private readonly Host _host;
        private readonly HashSet<int> _stopList = new HashSet<int>();
        private readonly Dictionary<int, long> _itemVersions = new Dictionary<int, long>();

        public DigitalOrderingServer(Host host)
        {
            _host = host;
        }

        private Catalogue Catalogue { get { return _host.Catalogue; } }
        private SeedDigitalOrdering Seed { get { return _host.Catalogue.DigitalOrdering; } }
        private State State { get { return _host.State; } }

        private static string Dec(decimal value)
        {
            return value.ToString("0.00", CultureInfo.InvariantCulture);
        }

        public void Handle(Exchange exchange)
        {
            var segments = exchange.Segments;
            var type = segments.Length > 0 ? segments[segments.Length - 1] : "";
            bool encrypted;
            JObject request;
            try
            {
                request = JObject.Parse(Transport.ReadBody(exchange, out encrypted));
            }
            catch (Exception e)
            {
                exchange.Text("Bad request: " + e.Message, "text/plain; charset=utf-8", 400);
                return;
            }
            JObject reply;
            lock (State.Lock)
            {
                var client = State.Client((string)request["clientId"]);
                var authToken = exchange.Header("AuthToken");
                if (client == null || (authToken != null && authToken != client.PublicId.ToString(CultureInfo.InvariantCulture)))
                {
                    exchange.Json(new JObject { ["error"] = "Unknown client" }, 401);
                    return;
                }
                switch (type)
                {
                    case "processes":
                        client.FetchedProcessesVersion = State.ProcessesVersion;
                        reply = Processes();
                        break;
                    case "menu":
                        reply = Menu(client, request);
                        break;
                    case "orders":
                        reply = Orders(client, request);
                        break;
                    case "checkout":
                        reply = Checkout(client, request);
                        break;
                    default:
                        exchange.Json(new JObject { ["error"] = "Unknown request " + type }, 404);
                        return;
                }
            }
            Transport.Reply(exchange, reply.ToString(Newtonsoft.Json.Formatting.None), encrypted, "application/json; charset=utf-8");
        }

        // ---- processes ----

        private JObject Processes()
        {
            return new JObject
            {
                ["version"] = State.ProcessesVersion,
                ["title"] = Seed.Title,
                ["processes"] = new JArray(Seed.Processes.Select(Process))
            };
        }

        private JObject Process(SeedProcess process)
        {
            var json = new JObject
            {
                ["id"] = process.Id,
                ["type"] = process.Type,
                ["title"] = process.Title,
                ["description"] = process.Description,
                ["priority"] = process.Priority
            };
            if (process.FormId != 0)
            {
                var form = Catalogue.Forms.First(f => f.Id == process.FormId);
                json["form"] = new JObject { ["id"] = form.Id, ["version"] = form.Version };
            }
            var delivery = process.Type == "DELIVERY";
            if (process.Defaults != null)
            {
                json["defaultSettings"] = Settings(process.Defaults, delivery);
            }
            if (delivery)
            {
                json["districts"] = new JArray((process.Districts ?? new List<SeedDoDistrict>()).Select(district =>
                {
                    var d = new JObject { ["id"] = district.Id };
                    if (district.ZipCodes != null && district.ZipCodes.Count > 0)
                    {
                        d["zipCodes"] = new JArray(district.ZipCodes);
                    }
                    else
                    {
                        d["points"] = new JArray((district.Points ?? new List<SeedPoint>()).Select(point => new JObject
                        {
                            ["lat"] = point.Lat.ToString(CultureInfo.InvariantCulture),
                            ["lon"] = point.Lon.ToString(CultureInfo.InvariantCulture)
                        }));
                    }
                    return d;
                }));
            }
            else
            {
                json["outlets"] = new JArray(process.Outlets ?? new List<int>());
            }
            if (process.Custom != null && process.Custom.Count > 0)
            {
                json["customSettings"] = new JArray(process.Custom.Select(custom =>
                {
                    var settings = Settings(custom, delivery);
                    settings[delivery ? "districtsIds" : "outletsIds"] = new JArray(custom.Zones ?? new List<int>());
                    return settings;
                }));
            }
            return json;
        }

        private static JObject Settings(SeedZoneSettings settings, bool delivery)
        {
            var json = new JObject();
            var checkout = new JObject();
            if (settings.Tax.HasValue) checkout["tax"] = Dec(settings.Tax.Value);
            if (settings.MinimalOrderSum.HasValue) checkout["minimalOrderSum"] = Dec(settings.MinimalOrderSum.Value);
            if (settings.DefaultTip.HasValue) checkout["defaultTip"] = settings.DefaultTip.Value;
            if (settings.Tips != null) checkout["tips"] = new JArray(settings.Tips);
            if (settings.PaymentTypes != null) checkout["paymentTypes"] = new JArray(settings.PaymentTypes);
            if (checkout.Count > 0)
            {
                json["checkout"] = checkout;
            }
            if (delivery)
            {
                var fees = new JObject();
                if (settings.FeePercent.HasValue) fees["feePercent"] = settings.FeePercent.Value;
                if (settings.FeeFix.HasValue) fees["feeFix"] = Dec(settings.FeeFix.Value);
                if (settings.MinimalOrderSumForZeroFee.HasValue) fees["minimalOrderSumForZeroFee"] = Dec(settings.MinimalOrderSumForZeroFee.Value);
                if (settings.TimeInterval.HasValue) fees["timeInterval"] = settings.TimeInterval.Value;
                if (fees.Count > 0)
                {
                    json["deliverySettings"] = fees;
                }
            }
            if (settings.EnableOrderWhileNotWorking.HasValue) json["enableOrderWhileNotWorking"] = settings.EnableOrderWhileNotWorking.Value;
            if (settings.DefaultExecutionTime.HasValue) json["defaultExecutionTime"] = settings.DefaultExecutionTime.Value;
            if (settings.PeakHours != null)
            {
                json["peakHours"] = new JArray(settings.PeakHours.Select(hours => new JObject
                {
                    ["days"] = new JArray(hours.Days), ["from"] = hours.From, ["duration"] = hours.Duration, ["executionTime"] = hours.ExecutionTime
                }));
            }
            if (settings.WorkingHours != null)
            {
                json["workingHours"] = new JArray(settings.WorkingHours.Select(hours => new JObject
                {
                    ["days"] = new JArray(hours.Days), ["from"] = hours.From, ["duration"] = hours.Duration
                }));
            }
            return json;
        }

        /// <summary>
        /// The settings of a zone: the process defaults with the zone's own settings over them.
        /// </summary>
        private static SeedZoneSettings ZoneSettings(SeedProcess process, int zoneId)
        {
            var result = new SeedZoneSettings();
            foreach (var layer in new[] { process.Defaults }.Concat((process.Custom ?? new List<SeedZoneSettings>()).Where(c => c.Zones != null && c.Zones.Contains(zoneId))))
            {
                if (layer == null) continue;
                result.Tax = layer.Tax ?? result.Tax;
                result.MinimalOrderSum = layer.MinimalOrderSum ?? result.MinimalOrderSum;
                result.DefaultTip = layer.DefaultTip ?? result.DefaultTip;
                result.Tips = layer.Tips ?? result.Tips;
                result.PaymentTypes = layer.PaymentTypes ?? result.PaymentTypes;
                result.FeePercent = layer.FeePercent ?? result.FeePercent;
                result.FeeFix = layer.FeeFix ?? result.FeeFix;
                result.MinimalOrderSumForZeroFee = layer.MinimalOrderSumForZeroFee ?? result.MinimalOrderSumForZeroFee;
                result.TimeInterval = layer.TimeInterval ?? result.TimeInterval;
                result.EnableOrderWhileNotWorking = layer.EnableOrderWhileNotWorking ?? result.EnableOrderWhileNotWorking;
                result.DefaultExecutionTime = layer.DefaultExecutionTime ?? result.DefaultExecutionTime;
                result.PeakHours = layer.PeakHours ?? result.PeakHours;
                result.WorkingHours = layer.WorkingHours ?? result.WorkingHours;
            }
            return result;
        }

        // ---- menu ----

        private long ItemVersion(SeedDoItem item)
        {
            long version;
            return _itemVersions.TryGetValue(item.Id, out version) ? version : item.Version;
        }

        /// <summary>
        /// The menu entities newer than the client's version; the zone asked for is remembered for
        /// the checkout.
        /// </summary>
        private JObject Menu(Client client, JObject request)
        {
            var since = X.Long((string)request["version"]);
            var process = Seed.Processes.FirstOrDefault(p => p.Id == X.Int((string)request["processId"]));
            if (process != null && process.Type == "DELIVERY")
            {
                client.DoRegionId = X.Int((string)request["regionId"]);
            }
            else if (process != null)
            {
                client.DoOutletId = X.Int((string)request["outletId"]);
            }
            return new JObject
            {
                ["title"] = Seed.MenuTitle,
                ["giftsCategoryId"] = Seed.GiftsCategoryId,
                ["categories"] = new JArray(Seed.Categories.Where(c => c.Version > since).Select(c => new JObject
                {
                    ["id"] = c.Id, ["version"] = c.Version, ["state"] = "ACTIVE", ["priority"] = c.Priority, ["title"] = c.Title,
                    ["description"] = c.Description ?? "", ["parentCategoryId"] = c.Parent,
                    ["imageUrl"] = c.Image ? Loyalty.Cards.ImagePart("do-category", c.Id, c.Version) : ""
                })),
                ["items"] = new JArray(Seed.Items.Where(i => ItemVersion(i) > since).Select(i => new JObject
                {
                    ["id"] = i.Id, ["version"] = ItemVersion(i), ["state"] = _stopList.Contains(i.Id) ? "DELETED" : "ACTIVE", ["title"] = i.Title,
                    ["priority"] = i.Priority, ["description"] = i.Description ?? "", ["categoryId"] = i.Category, ["price"] = Dec(i.Price),
                    ["tax"] = Dec(i.Tax), ["giftOnly"] = i.GiftOnly,
                    ["imageUrl"] = i.Image ? Loyalty.Cards.ImagePart("do-item", i.Id, i.Version) : "",
                    ["modifiersGroups"] = new JArray((i.Groups ?? new List<SeedDoGroupSetting>()).Select(g =>
                    {
                        var setting = new JObject { ["id"] = g.Id, ["priority"] = g.Priority };
                        if (g.FreePrice > 0) setting["freePrice"] = Dec(g.FreePrice);
                        if (g.FreeQuantity > 0) setting["freeQuantity"] = g.FreeQuantity;
                        if (g.Collapsible.HasValue) setting["collapsible"] = g.Collapsible.Value;
                        return setting;
                    }))
                })),
                ["modifiersGroups"] = new JArray(Seed.Groups.Where(g => g.Version > since).Select(g =>
                {
                    var group = new JObject
                    {
                        ["id"] = g.Id, ["version"] = g.Version, ["state"] = "ACTIVE", ["title"] = g.Title, ["min"] = g.Min,
                        ["modifiersIds"] = new JArray(g.Modifiers), ["defaultModifierIds"] = new JArray(g.Defaults ?? new List<int>())
                    };
                    if (g.Max.HasValue) group["max"] = g.Max.Value;
                    return group;
                })),
                ["modifiers"] = new JArray(Seed.Modifiers.Where(m => m.Version > since).Select(m => new JObject
                {
                    ["id"] = m.Id, ["version"] = m.Version, ["state"] = "ACTIVE", ["title"] = m.Title, ["price"] = Dec(m.Price)
                }))
            };
        }

        /// <summary>
        /// The restaurant's stop list: an item sold out leaves the menu (and comes back).
        /// </summary>
        public void SetAvailable(int itemId, bool available)
        {
            lock (State.Lock)
            {
                var item = Seed.Items.FirstOrDefault(i => i.Id == itemId);
                if (item == null || available == !_stopList.Contains(itemId))
                {
                    return;
                }
                if (available)
                {
                    _stopList.Remove(itemId);
                }
                else
                {
                    _stopList.Add(itemId);
                }
                _itemVersions[itemId] = Math.Max(ItemVersion(item), Seed.Items.Max(i => ItemVersion(i))) + 1;
            }
        }

        // ---- orders ----

        private JObject Orders(Client client, JObject request)
        {
            var known = new Dictionary<int, long>();
            foreach (var order in (request["orders"] as JArray) ?? new JArray())
            {
                known[X.Int((string)order["id"])] = X.Long((string)order["version"]);
            }
            var orders = new JArray();
            foreach (var order in State.DoOrders.Where(o => o.ClientId == client.Id))
            {
                long version;
                if (!known.TryGetValue(order.Id, out version) || version != order.Version || order.State != "ACTIVE")
                {
                    orders.Add(OrderJson(order));
                }
            }
            foreach (var id in known.Keys.Where(id => !State.DoOrders.Any(o => o.Id == id && o.ClientId == client.Id)))
            {
                orders.Add(new JObject { ["id"] = id, ["version"] = 0, ["state"] = "DELETED" });
            }
            return new JObject { ["orders"] = orders };
        }

        private static JObject OrderJson(DoOrder order)
        {
            var json = new JObject
            {
                ["id"] = order.Id,
                ["version"] = order.Version,
                ["state"] = order.State,
                ["processType"] = order.ProcessType,
                ["statusString"] = order.StatusString,
                ["address"] = order.Address ?? "",
                ["date"] = order.Date,
                ["timeFrom"] = order.TimeFrom,
                ["total"] = Dec(order.Total),
                ["items"] = new JArray(order.Items.Select(line => new JObject { ["title"] = line.Title, ["count"] = line.Count, ["price"] = Dec(line.Price), ["modifiers"] = new JArray(line.Modifiers) })),
                ["gifts"] = new JArray(order.Gifts.Select(line => new JObject { ["title"] = line.Title, ["count"] = line.Count, ["price"] = ((int)line.Price).ToString(CultureInfo.InvariantCulture), ["modifiers"] = new JArray(line.Modifiers) }))
            };
            if (order.PosId != null)
            {
                json["posId"] = order.PosId;
            }
            if (order.TimeTo != null)
            {
                json["timeTo"] = order.TimeTo;
            }
            return json;
        }

        // ---- checkout ----

        private JObject Refuse(Client client, string key, params object[] args)
        {
            var text = _host.Loyalty.R(client, key, args);
            _host.Log("checkout of " + client + " refused: " + text);
            return new JObject { ["accepted"] = false, ["resultText"] = text };
        }

        private static decimal Amount(JToken token)
        {
            return token == null ? 0 : Exchange.ParseAmount((string)token);
        }

        /// <summary>
        /// Checks the order against the menu and the zone (prices and modifiers, the minimum sum,
        /// fee, tax, tip and total, payment type, gifts against the client's points) and accepts it.
        /// </summary>
        private JObject Checkout(Client client, JObject request)
        {
            var process = Seed.Processes.FirstOrDefault(p => p.Id == X.Int((string)request["processId"]));
            if (process == null)
            {
                return Refuse(client, "DO_UNKNOWN_PROCESS");
            }
            var delivery = process.Type == "DELIVERY";
            int zoneId;
            var address = (string)request["address"];
            if (delivery)
            {
                zoneId = DistrictFor(process, client.DoRegionId, address);
                if (zoneId == 0)
                {
                    return Refuse(client, "DO_NO_DELIVERY");
                }
            }
            else
            {
                zoneId = X.Int((string)request["outletId"]);
                if (process.Outlets == null || !process.Outlets.Contains(zoneId))
                {
                    return Refuse(client, "DO_UNKNOWN_OUTLET");
                }
            }
            var settings = ZoneSettings(process, zoneId);
            long filledFormId = X.Long((string)request["filledFormId"]);
            if (process.FormId != 0 && !State.FilledForms.Any(form => form.Id == filledFormId && form.ClientId == client.Id && form.FormId == process.FormId))
            {
                return Refuse(client, "DO_FORM_NEEDED");
            }
            var payment = request["payment"] as JObject ?? new JObject();
            var paymentType = (string)payment["type"];
            if (settings.PaymentTypes != null && !settings.PaymentTypes.Contains(paymentType))
            {
                return Refuse(client, "DO_PAYMENT_TYPE");
            }
            var time = request["completeOrderTime"] as JObject ?? new JObject();
            if (settings.EnableOrderWhileNotWorking == false && (string)time["type"] == "ASAP" && !IsWorking(settings))
            {
                return Refuse(client, "DO_CLOSED");
            }

            var order = new DoOrder
            {
                ClientId = client.Id,
                ProcessId = process.Id,
                ProcessType = process.Type,
                Address = delivery ? (address + (string.IsNullOrWhiteSpace((string)request["address2"]) ? "" : ", " + (string)request["address2"])) : OutletAddress(zoneId),
                OutletId = delivery ? 0 : zoneId,
                DistrictId = delivery ? zoneId : 0,
                Date = (string)time["date"] ?? DateTime.UtcNow.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture),
                TimeFrom = (string)time["timeFrom"] ?? "00:00",
                TimeTo = delivery ? (string)time["timeTo"] : null,
                PaymentType = paymentType,
                FilledFormId = filledFormId,
                Created = State.Now
            };
            decimal subtotal = 0;
            decimal tax = 0;
            foreach (var line in (request["items"] as JArray) ?? new JArray())
            {
                var item = Seed.Items.FirstOrDefault(i => i.Id == X.Int((string)line["id"]));
                var count = X.Int((string)line["count"]);
                if (item == null || item.GiftOnly || _stopList.Contains(item.Id) || count <= 0)
                {
                    return Refuse(client, "DO_UNKNOWN_ITEM");
                }
                if (Amount(line["price"]) != item.Price)
                {
                    return Refuse(client, "DO_PRICES_CHANGED");
                }
                var modifiers = new List<string>();
                var price = ModifiedPrice(item, line["modifiersGroups"] as JArray, modifiers);
                if (price < 0)
                {
                    return Refuse(client, price == -1 ? "DO_PRICES_CHANGED" : "DO_MODIFIERS", item.Title);
                }
                subtotal += price * count;
                tax += price * count * (item.Tax != 0 ? item.Tax : settings.Tax ?? 0) / 100;
                order.Items.Add(new OrderLine { Id = item.Id, Title = item.Title, Count = count, Price = price, Modifiers = modifiers });
            }
            var points = 0;
            foreach (var line in (request["gifts"] as JArray) ?? new JArray())
            {
                var card = Catalogue.Card(X.Int((string)line["id"]));
                var count = X.Int((string)line["count"]);
                var itemId = X.Int((string)line["item-id"]);
                if (card == null || card.Type != "present" || card.LinkedItems == null || !card.LinkedItems.Contains(itemId) || count <= 0
                    || _host.Loyalty.Cards.Target(client, card) != true)
                {
                    return Refuse(client, "DO_UNKNOWN_GIFT");
                }
                var item = Seed.Items.First(i => i.Id == itemId);
                points += card.Price * count;
                order.Gifts.Add(new OrderLine { Id = card.Id, Title = item.Title, Count = count, Price = card.Price });
            }
            if (order.Items.Count == 0 && order.Gifts.Count == 0)
            {
                return Refuse(client, "ORDER_EMPTY");
            }
            if (points > client.Points)
            {
                return Refuse(client, "USE_NOT_ENOUGH_POINTS");
            }
            if (Math.Abs(subtotal - Amount(payment["subtotal"])) > 0.01m)
            {
                return Refuse(client, "DO_PRICES_CHANGED");
            }
            if (settings.MinimalOrderSum.HasValue && subtotal < settings.MinimalOrderSum.Value)
            {
                return Refuse(client, "DO_BELOW_MINIMUM", _host.Loyalty.Money(settings.MinimalOrderSum.Value));
            }
            var fee = 0m;
            if (delivery && (!settings.MinimalOrderSumForZeroFee.HasValue || subtotal < settings.MinimalOrderSumForZeroFee.Value))
            {
                fee = subtotal * (settings.FeePercent ?? 0) / 100 + (settings.FeeFix ?? 0);
            }
            var tip = X.Int((string)payment["tip"]);
            if (tip < 0 || (tip != 0 && settings.Tips != null && !settings.Tips.Contains(tip)))
            {
                return Refuse(client, "DO_TIP");
            }
            var total = subtotal + subtotal * tip / 100 + fee + tax;
            if ((delivery && Math.Abs(fee - Amount(payment["deliveryFee"])) > 0.01m) || Math.Abs(tax - Amount(payment["tax"])) > 0.01m
                || Math.Abs(total - Amount(payment["total"])) > 0.02m)
            {
                return Refuse(client, "DO_PRICES_CHANGED");
            }
            order.Id = State.NewDoOrderId();
            order.Version = 1;
            order.Subtotal = subtotal;
            order.Tip = tip;
            order.Fee = fee;
            order.Tax = tax;
            order.Total = Math.Round(total, 2);
            order.GiftPoints = points;
            client.Points -= points;
            foreach (var gift in order.Gifts)
            {
                var card = Catalogue.Card(gift.Id);
                if (card.OneTime || card.Welcome || card.Birthday)
                {
                    client.UsedOnce.Add(card.Id);
                }
            }
            var payNow = order.Total > 0 && (paymentType == "BANK_CARD_APP" || paymentType == "APPLE_PAY" || paymentType == "ANDROID_PAY");
            order.StatusString = payNow ? _host.Loyalty.R(client, "DO_STATUS_AWAITING_PAYMENT") : _host.Loyalty.R(client, "DO_STATUS_ACCEPTED");
            if (!payNow)
            {
                order.PosId = PosId(order);
            }
            State.DoOrders.Add(order);
            _host.Log(client + " checked out order " + order.Id + " (" + process.Type + ", " + paymentType + ") for " + Dec(order.Total) + (points > 0 ? " and " + points + " points" : ""));
            var reply = new JObject
            {
                ["accepted"] = true,
                ["orderId"] = order.Id,
                ["version"] = order.Version,
                ["statusString"] = order.StatusString,
                ["resultText"] = _host.Loyalty.R(client, "DO_ORDER_ACCEPTED", order.Id) // the app shows it once the order is accepted (after the payment when paid now)
            };
            if (delivery && process.StatusPhone != null)
            {
                reply["deliveryServicePhone"] = new JObject { ["dialFormat"] = process.StatusPhone, ["visibleFormat"] = process.StatusPhoneShown ?? process.StatusPhone };
            }
            if (order.PosId != null)
            {
                order.Version++; // it reached the point of sale after the acceptance: a new version for the app's orders poll
            }
            return reply;
        }

        private static string PosId(DoOrder order)
        {
            return (order.ProcessType == "DELIVERY" ? "D-" : order.ProcessType == "EAT_IN" ? "E-" : "P-") + (order.Id % 1000).ToString("000", CultureInfo.InvariantCulture);
        }

        private string OutletAddress(int outletId)
        {
            var outlet = Catalogue.Outlets.FirstOrDefault(o => o.Id == outletId);
            return outlet == null ? "" : outlet.Address;
        }

        /// <summary>
        /// The line price of one portion with its modifiers, the group allowance taken off as the app
        /// does (the first modifiers sent are the free ones); -1 when the sent prices differ, -2 when
        /// the choice breaks the group's rules.
        /// </summary>
        private decimal ModifiedPrice(SeedDoItem item, JArray groups, List<string> titles)
        {
            var price = item.Price;
            var settings = item.Groups ?? new List<SeedDoGroupSetting>();
            var chosen = new Dictionary<int, List<JToken>>();
            foreach (var group in groups ?? new JArray())
            {
                chosen[X.Int((string)group["id"])] = ((group["modifiers"] as JArray) ?? new JArray()).ToList();
            }
            foreach (var setting in settings)
            {
                var group = Seed.Groups.First(g => g.Id == setting.Id);
                List<JToken> sent;
                chosen.TryGetValue(group.Id, out sent);
                sent = sent ?? new List<JToken>();
                if (sent.Count < group.Min || (group.Max.HasValue && sent.Count > group.Max.Value))
                {
                    return -2;
                }
                decimal groupTotal = 0;
                decimal sentTotal = 0;
                for (int i = 0; i < sent.Count; i++)
                {
                    var modifier = Seed.Modifiers.FirstOrDefault(m => m.Id == X.Int((string)sent[i]["id"]));
                    if (modifier == null || !group.Modifiers.Contains(modifier.Id))
                    {
                        return -2;
                    }
                    titles.Add(modifier.Title);
                    if (setting.FreeQuantity <= 0 || i >= setting.FreeQuantity)
                    {
                        groupTotal += modifier.Price;
                    }
                    sentTotal += Amount(sent[i]["price"]);
                }
                if (setting.FreePrice > 0)
                {
                    groupTotal = Math.Max(0, groupTotal - setting.FreePrice);
                }
                if (Math.Abs(groupTotal - sentTotal) > 0.01m)
                {
                    return -1;
                }
                price += groupTotal;
            }
            if (chosen.Keys.Any(id => !settings.Any(s => s.Id == id)))
            {
                return -2;
            }
            return price;
        }

        /// <summary>
        /// The delivery district: the one the client chose for the menu, else the one whose zip
        /// codes or polygon hold the address (found among the catalogue's addresses).
        /// </summary>
        private int DistrictFor(SeedProcess process, int regionId, string address)
        {
            var districts = process.Districts ?? new List<SeedDoDistrict>();
            if (districts.Any(d => d.Id == regionId))
            {
                return regionId;
            }
            var text = (address ?? "").ToLowerInvariant();
            var place = Catalogue.Addresses.FirstOrDefault(a => text.Contains(a.Address.ToLowerInvariant()) || a.Address.ToLowerInvariant().Contains(text));
            if (place == null)
            {
                return 0;
            }
            var district = districts.FirstOrDefault(d => d.ZipCodes != null && d.ZipCodes.Contains(X.Int(place.Zip)))
                           ?? districts.FirstOrDefault(d => d.Points != null && d.Points.Count > 2 && Contains(d.Points, place.Lat, place.Lon));
            return district == null ? 0 : district.Id;
        }

        public static bool Contains(List<SeedPoint> polygon, double lat, double lon)
        {
            var inside = false;
            for (int i = 0, j = polygon.Count - 1; i < polygon.Count; j = i++)
            {
                if ((polygon[i].Lon > lon) != (polygon[j].Lon > lon)
                    && lat < (polygon[j].Lat - polygon[i].Lat) * (lon - polygon[i].Lon) / (polygon[j].Lon - polygon[i].Lon) + polygon[i].Lat)
                {
                    inside = !inside;
                }
            }
            return inside;
        }

        private bool IsWorking(SeedZoneSettings settings)
        {
            if (settings.WorkingHours == null)
            {
                return true;
            }
            var offset = TimeSpan.Zero;
            var zone = (Catalogue.TimeZone ?? "UTC+00:00").Replace("UTC", "");
            TimeSpan.TryParse(zone.TrimStart('+'), CultureInfo.InvariantCulture, out offset);
            if (zone.StartsWith("-"))
            {
                offset = -offset.Duration();
            }
            var now = DateTime.UtcNow + offset;
            var days = new[] { "sun", "mon", "tue", "wed", "thu", "fri", "sat" };
            foreach (var hours in settings.WorkingHours)
            {
                var from = TimeSpan.Parse(hours.From, CultureInfo.InvariantCulture);
                foreach (var back in new[] { 0, 1 })
                {
                    var day = now.Date.AddDays(-back);
                    if (!hours.Days.Contains(days[(int)day.DayOfWeek]))
                    {
                        continue;
                    }
                    var start = day + from;
                    if (now >= start && now < start.AddMinutes(hours.Duration))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// A paid order goes to the restaurant (it gets its number at the point of sale).
        /// </summary>
        public void OnPaid(int orderId)
        {
            var order = State.DoOrders.FirstOrDefault(o => o.Id == orderId);
            if (order == null || order.Paid)
            {
                return;
            }
            order.Paid = true;
            order.PosId = order.PosId ?? PosId(order);
            order.StatusString = _host.Loyalty.R(State.Client(order.ClientId), "DO_STATUS_ACCEPTED");
            order.Version++;
        }

        /// <summary>
        /// The restaurant changes an order's status; CANCELLED withdraws it, Completed asks the
        /// client for feedback.
        /// </summary>
        public bool SetStatus(int orderId, string status)
        {
            lock (State.Lock)
            {
                var order = State.DoOrders.FirstOrDefault(o => o.Id == orderId);
                if (order == null || string.IsNullOrWhiteSpace(status))
                {
                    return false;
                }
                if (status == "CANCELLED" || status == "DELETED")
                {
                    order.State = "DELETED";
                    var client = State.Client(order.ClientId);
                    if (client != null)
                    {
                        client.Points += order.GiftPoints;
                        foreach (var gift in order.Gifts)
                        {
                            client.UsedOnce.Remove(gift.Id);
                        }
                    }
                }
                else
                {
                    order.StatusString = status;
                    if (status == "Completed")
                    {
                        var client = State.Client(order.ClientId);
                        if (client != null)
                        {
                            client.Outbox.Add(new OutMessage { Type = "feedback-form", Text = _host.Loyalty.R(client, "DO_FEEDBACK", order.Id), OrderId = order.Id, FeedbackType = "default" });
                        }
                    }
                }
                order.Version++;
                _host.Log("order " + orderId + ": " + status);
                return true;
            }
        }
    }
}
