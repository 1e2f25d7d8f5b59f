// Stand-in for the app's booking web server and GPS tracking server, for the calls the app's
// services make: a loopback HttpListener that answers every call from seed.json and from the
// holds, bookings, payments, mails and releases it has received.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BrinoRen.Server
{
    public class ReplacementServer : IDisposable
    {
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        private static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
        private static readonly JsonSerializer Json = JsonSerializer.Create(JsonSettings);
        private static readonly TimeZoneInfo Malaysia = FindMalaysia();

        private readonly HttpListener _listener;
        private readonly object _lock = new object();
        private readonly Dictionary<string, Func<Query, object>> _routes;
        private readonly List<Block> _blocks = new List<Block>();
        private readonly List<Booking> _bookings = new List<Booking>();
        private readonly Dictionary<string, string> _gpsSessions = new Dictionary<string, string>();
        private int _lastBlock = 1000, _lastRef = 1000, _lastTicket = 100000;

        public Seed Seed { get; }
        public string BaseAddress { get; }
        public Action<string> Log;

        /// <summary>Starts listening on 127.0.0.1 (port 0: a free port) with the seed file given,
        /// or seed.json next to this assembly.</summary>
        public static ReplacementServer Start(int port = 0, string seedPath = null)
        {
            var seed = Seed.Load(seedPath ?? Path.Combine(Path.GetDirectoryName(typeof(ReplacementServer).Assembly.Location), "seed.json"));
            for (int attempt = 0; ; attempt++)
            {
                int p = port != 0 ? port : FreePort();
                var listener = new HttpListener();
                listener.Prefixes.Add($"http://127.0.0.1:{p}/");
                try
                {
                    listener.Start();
                    return new ReplacementServer(listener, seed, p);
                }
                catch (HttpListenerException) when (port == 0 && attempt < 5)
                {
                    listener.Close();
                }
            }
        }

        private ReplacementServer(HttpListener listener, Seed seed, int port)
        {
            _listener = listener;
            Seed = seed;
            BaseAddress = $"http://127.0.0.1:{port}/";
            Func<Query, string> none = q => "", trip = q => q["tripid"], block = q => q["blockID"];
            _routes = new Dictionary<string, Func<Query, object>>(StringComparer.OrdinalIgnoreCase)
            {
                ["GetVersionNumber"] = Auth(none, q => Reply("0", "", Seed.Version)),
                ["getLocationList"] = Auth(none, q => Reply("0", "", new { Locations = Seed.Locations, Seed.InfantMultiplier })),
                ["getLocationSourceDestination"] = Auth(none, SourceDestination),
                ["GetTripList"] = Auth(none, GetTripList),
                ["GetSeatTemplate"] = Auth(none, q => Reply("0", "", new { SeatTemplates = Seed.SeatTemplates.Select(TemplateJson) })),
                ["SearchTrip"] = Auth(trip, SearchTrip),
                ["GetGroupDiscount"] = Auth(none, q => Reply("0", "", Seed.GroupDiscount)),
                ["GetSeat"] = Auth(trip, GetSeat),
                ["ConfirmSeat"] = Auth(block, q => Confirm(q, false)),
                ["ConfirmReturnSeat"] = Auth(block, q => Confirm(q, true)),
                ["ReleaseAndCancelSeat"] = Auth(block, Release),
                ["UpdateSeat"] = Auth(block, UpdateSeat),
                ["SendMail"] = Auth(block, SendMail),
                ["SearchTicket"] = Auth(none, q => SearchItem(PaidBooking(q.Value("RefNo"), b => SameText(b.Name, q.Value("name"))))),
                ["SearchTicketHistory"] = Auth(none, q => SearchItem(PaidBooking(q.Value("RefNo"), b => b.Block.Id == q.Value("BlockId")))),
                ["PrintPdf"] = Auth(none, PrintPdf),
                ["PrintPdf2"] = Auth(none, PrintPdf),
                ["GetServerDate"] = Auth(none, q => Reply("0", "", new { TodayDate = Now.ToString("yyyy-MM-dd", Inv) })),
                ["GetTraveler"] = Auth(none, GetTraveler),
                ["GetTrackByTrip"] = Auth(none, GetTrackByTrip),
                ["GetGPSPassword"] = Auth(none, q => Reply("0", "", new { GPSPassword = Seed.Gps.Password })),
                ["GetCompanyProfile"] = q => Seed.CompanyProfile,
                ["GetOnlineBanking"] = Auth(none, q => Reply("0", "", new { Seed.OnlineBanking })),
            };
            _listener.BeginGetContext(OnContext, null);
        }

        public void Dispose()
        {
            try { _listener.Stop(); _listener.Close(); } catch (ObjectDisposedException) { }
        }

        #region HTTP

        private void OnContext(IAsyncResult ar)
        {
            HttpListenerContext ctx;
            try
            {
                ctx = _listener.EndGetContext(ar);
                _listener.BeginGetContext(OnContext, null);
            }
            catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
            {
                return;
            }
            Task.Run(() => Handle(ctx));
        }

        private void Handle(HttpListenerContext ctx)
        {
            int code = 200;
            string body;
            string raw = ctx.Request.RawUrl ?? "/";
            try
            {
                int qi = raw.IndexOf('?');
                string path = Uri.UnescapeDataString(qi < 0 ? raw : raw.Substring(0, qi)).Trim('/');
                var query = new Query(qi < 0 ? "" : raw.Substring(qi + 1));
                object result;
                lock (_lock)
                {
                    if (path.Equals("webInterface/Handler.ashx", StringComparison.OrdinalIgnoreCase))
                        result = Gps(ctx, query);
                    else if (_routes.TryGetValue(path, out var handler))
                        result = handler(query);
                    else
                    {
                        code = 404;
                        result = Reply("1", "Unknown endpoint " + path);
                    }
                }
                body = JsonConvert.SerializeObject(result, JsonSettings);
            }
            catch (Exception e)
            {
                code = 500;
                body = JsonConvert.SerializeObject(Reply("1", e.Message));
                Console.Error.WriteLine(e);
            }
            Log?.Invoke($"GET {raw} -> {code} {(body.Length > 200 ? body.Substring(0, 200) + "..." : body)}");
            try
            {
                var bytes = Encoding.UTF8.GetBytes(body);
                ctx.Response.StatusCode = code;
                ctx.Response.ContentType = "application/json; charset=utf-8";
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
            catch (Exception e) when (e is HttpListenerException || e is IOException || e is ObjectDisposedException)
            {
            }
        }

        /// <summary>operatorcode must be the client id and hashcode the lower-case hex MD5 of
        /// ClientId + ClientSecret + X + yyyyMMdd (Malaysian date, today or a day either side).</summary>
        private Func<Query, object> Auth(Func<Query, string> x, Func<Query, object> handler) => q =>
        {
            var today = Now.Date;
            bool ok = q["operatorcode"] == Seed.ClientId && new[] { -1, 0, 1 }.Any(d =>
                Md5(Seed.ClientId + Seed.ClientSecret + x(q) + today.AddDays(d).ToString("yyyyMMdd", Inv)) == q["hashcode"]);
            return ok ? handler(q) : Reply("2", "Unauthorised");
        };

        private static string Md5(string s)
        {
            using (var md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(s)).Select(b => b.ToString("x2")));
        }

        /// <summary>{ Status, Message } followed by the body's fields.</summary>
        private static JObject Reply(string status, string message, object body = null)
        {
            var o = new JObject { ["Status"] = status, ["Message"] = message };
            if (body != null)
                foreach (var p in JObject.FromObject(body, Json).Properties())
                    o[p.Name] = p.Value;
            return o;
        }

        private static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        private static TimeZoneInfo FindMalaysia()
        {
            try { return TimeZoneInfo.FindSystemTimeZoneById("Asia/Kuala_Lumpur"); }
            catch (Exception) { return TimeZoneInfo.CreateCustomTimeZone("UTC+8", TimeSpan.FromHours(8), "UTC+8", "UTC+8"); }
        }

        private static DateTime Now => TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, Malaysia);

        private static bool SameText(string a, string b) =>
            a != null && b != null && string.Equals(a.Trim(), b.Trim(), StringComparison.OrdinalIgnoreCase);

        #endregion

        #region Locations, trips, seats

        private string LocationName(string code) => Seed.Locations.FirstOrDefault(l => l.LocationCode == code)?.LocationName ?? code;

        private RouteSeed FindRoute(string from, string to) => Seed.Routes.FirstOrDefault(r =>
            string.Equals(r.From, from, StringComparison.OrdinalIgnoreCase) && string.Equals(r.To, to, StringComparison.OrdinalIgnoreCase));

        /// <summary>A trip runs on every date from DaysBack days ago (Malaysian time) to DaysAhead days on.</summary>
        private Trip TripOn(RouteSeed route, DepartureSeed dep, DateTime date) =>
            date < Now.Date.AddDays(-Seed.DaysBack) || date > Now.Date.AddDays(Seed.DaysAhead) ? null : new Trip { Route = route, Dep = dep, Date = date };

        private Trip FindTrip(string id)
        {
            var p = (id ?? "").Split('-');
            if (p.Length != 4 || !DateTime.TryParseExact(p[2], "yyyyMMdd", Inv, DateTimeStyles.None, out var date))
                return null;
            var route = FindRoute(p[0], p[1]);
            var dep = route?.Departures.FirstOrDefault(d => d.Time.Replace(":", "") == p[3]);
            return dep == null ? null : TripOn(route, dep, date);
        }

        private static bool TryDate(string s, out DateTime date) =>
            DateTime.TryParseExact(s, new[] { "yyyy-MMM-dd", "yyyy-MM-dd" }, Inv, DateTimeStyles.None, out date);

        private SeatTemplateSeed Template(Trip trip, int deck) => Seed.SeatTemplates.FirstOrDefault(t => t.SeatTemplateCode == trip.TemplateCode(deck));

        /// <summary>A block holds its seats until it is released, or until it expires unconfirmed.</summary>
        private bool Live(Block b) => !b.Released && (b.Booking != null || b.Expires > Now);

        /// <summary>Seats held or sold on the trip, as (deck, RC_RRCC).</summary>
        private HashSet<(int, string)> Taken(Trip trip) => new HashSet<(int, string)>(_blocks.Where(Live)
            .SelectMany(b => b.Legs).Where(l => l.Trip.Id == trip.Id).SelectMany(l => l.Seats).Select(s => (s.Deck, s.Rc)));

        private IEnumerable<Ticket> FreeSeats(Trip trip, HashSet<(int, string)> taken) =>
            trip.Decks.SelectMany(d => (Template(trip, d)?.Seats() ?? Enumerable.Empty<(string Rc, string Name)>())
                .Where(s => !taken.Contains((d, s.Rc))).Select(s => new Ticket { Deck = d, Rc = s.Rc, Name = s.Name }));

        private object TripJson(Trip t, bool search)
        {
            var d = t.Dep;
            int free = FreeSeats(t, Taken(t)).Count();
            if (search)
                return new
                {
                    TripID = t.Id, d.SeatTemplateCode1_UpperDeck, d.SeatTemplateCode2_LowerDeck, Seed.Currency, d.AllowGroupDiscount,
                    d.IsEarlyBird, d.AllowSeat, d.TicketPrice, d.ChildPrice, SeatAvailable = free, Deck = t.Decks.Count()
                };
            return new
            {
                TripID = t.Id, d.SeatTemplateCode1_UpperDeck, d.SeatTemplateCode2_LowerDeck, Seed.Currency, d.AllowGroupDiscount, d.AllowSeat,
                SeatAvailable = free, Deck = t.Decks.Count(), DepartureDate = t.Date.ToString("yyyy-MM-dd", Inv), DepartureTime = d.Time,
                t.ArrivalTime, LocationFrom = t.Route.From, LocationTo = t.Route.To, d.TicketPrice
            };
        }

        private static object TemplateJson(SeatTemplateSeed t)
        {
            var seats = t.Seats().ToDictionary(s => s.Rc, s => s.Name);
            var o = new Dictionary<string, object>
            {
                ["SeatTemplateCode"] = t.SeatTemplateCode,
                ["SeatTemplateName"] = t.SeatTemplateName,
                ["SeatCapacity"] = seats.Count.ToString(Inv)
            };
            for (int r = 1; r <= 12; r++)
                for (int c = 1; c <= 4; c++)
                {
                    string rc = $"{r:D2}{c:D2}";
                    o["Active_" + rc] = seats.ContainsKey("RC_" + rc);
                    o["RC_" + rc] = seats.TryGetValue("RC_" + rc, out var name) ? name : null;
                }
            return o;
        }

        private object VehicleJson(Trip t) => new
        {
            VehicleRegNo = t.Dep.VehicleRegNo, LocationFrom = t.Route.From, LocationTo = t.Route.To, DepartureTime = t.Dep.Time,
            t.ArrivalTime, DepartureName = LocationName(t.Route.From), ArrivalName = LocationName(t.Route.To)
        };

        private string RouteName(Trip t) => LocationName(t.Route.From) + " To " + LocationName(t.Route.To);

        #endregion

        #region Booking server calls

        private object SourceDestination(Query q) => Reply("0", "", new
        {
            SourceDestinationInfo = Seed.Routes.Select(r => new
            {
                SourceCode = r.From, SourceName = LocationName(r.From), DestinationCode = r.To, DestinationName = LocationName(r.To)
            })
        });

        private object GetTripList(Query q)
        {
            if (!TryDate(q["startdate"], out var start) || !TryDate(q["enddate"], out var end))
                return Reply("1", "Invalid startdate or enddate");
            var route = FindRoute(q["LocationFrom"], q["LocationTo"]);
            if (route == null)
                return Reply("3", $"No route from {q["LocationFrom"]} to {q["LocationTo"]}");
            var trips = new List<object>();
            for (var day = start; day <= end && day <= start.AddDays(62); day = day.AddDays(1))
                foreach (var dep in route.Departures)
                {
                    var trip = TripOn(route, dep, day);
                    if (trip != null)
                        trips.Add(TripJson(trip, false));
                }
            return Reply("0", "", new { TripInfo = trips });
        }

        private object SearchTrip(Query q)
        {
            var trip = FindTrip(q["tripid"]);
            if (trip == null)
                return Reply("3", "Trip not found");
            var taken = Taken(trip);
            Func<int, List<Dictionary<string, object>>> map = deck => new List<Dictionary<string, object>>
            {
                Template(trip, deck).Seats().ToDictionary(s => s.Rc, s => (object)new { Seat_Available = !taken.Contains((deck, s.Rc)), s.Name })
            };
            bool hasUpper = trip.Dep.SeatTemplateCode1_UpperDeck != null;
            return Reply("0", "", new
            {
                TripInfo = new[] { TripJson(trip, true) },
                SeatTemplateCode1_UpperDeck = hasUpper ? map(1) : null,
                SeatTemplateCode2_LowerDeck = trip.Dep.Deck == 2 ? map(2) : hasUpper ? null : map(1)
            });
        }

        /// <summary>Holds the seats asked for (SeatID/SeatDeck pairs; an empty SeatID lets the
        /// server pick a free seat) in a new block, or in the block given (the return leg).</summary>
        private object GetSeat(Query q)
        {
            var trip = FindTrip(q["tripid"]);
            if (trip == null)
                return Reply("3", "Trip not found");
            var block = q.Value("blockid") == null ? null : _blocks.FirstOrDefault(b => b.Id == q.Value("blockid"));
            if (q.Value("blockid") != null && (block == null || !Live(block) || block.Booking != null))
                return Reply("3", $"Block {q.Value("blockid")} not found, expired or already confirmed");

            var ids = q.All("SeatID");
            var decks = q.All("SeatDeck");
            int.TryParse(q["adultQty"], out int adultQty);
            int.TryParse(q["SeatQty"], out int seatQty);
            int count = ids.Count > 0 ? ids.Count : Math.Max(adultQty, seatQty);
            if (count == 0)
                return Reply("99", "No seats requested");

            var taken = Taken(trip);
            var seats = new List<Ticket>();
            var clash = new List<string>();
            for (int i = 0; i < ids.Count; i++)
            {
                string rc = Query.Clean(ids[i]);
                if (rc == null)
                    continue;
                int deck = i < decks.Count && int.TryParse(decks[i], out var d) ? d : 1;
                var seat = Template(trip, deck)?.Seats().FirstOrDefault(s => s.Rc == rc);
                if (seat?.Rc == null)
                    return Reply("3", $"No seat {rc} on deck {deck}");
                if (taken.Add((deck, rc)))
                    seats.Add(new Ticket { Deck = deck, Rc = rc, Name = seat.Value.Name });
                else
                    clash.Add(rc);
            }
            if (clash.Count > 0)
                return Reply("6", $"Seats not available [{string.Join(",", clash)}]");
            var free = FreeSeats(trip, taken).ToList();
            if (count - seats.Count > free.Count)
                return Reply("99", $"Only {free.Count + seats.Count} seats left on this trip");
            seats.AddRange(free.Take(count - seats.Count));

            if (block == null)
                _blocks.Add(block = new Block { Id = "BK" + ++_lastBlock });
            block.Expires = Now.AddMinutes(Seed.BlockDurationInMinute);
            block.Legs.Add(new Leg
            {
                Trip = trip,
                RouteType = q.Value("RouteTypeDR") == "R" ? "R" : "D",
                // The app swaps adultQty and SeatQty on trips without seat choice: the smaller is the adult count.
                Adults = Math.Min(count, Math.Min(adultQty, seatQty > 0 ? seatQty : count)),
                EarlyBird = string.Equals(q["earlyBird"], "True", StringComparison.OrdinalIgnoreCase),
                Seats = seats
            });

            string expire = block.Expires.ToString("yyyy-MM-dd HH:mm:ss", Inv);
            object status = trip.Dep.AllowSeat
                ? seats.GroupBy(s => s.Deck).Select(g =>
                {
                    var deckStatus = new Dictionary<string, object> { ["SeatDeck"] = g.Key };
                    foreach (var s in g)
                        deckStatus[s.Rc] = new { Seat_Available = false, ExpireDateTime = expire };
                    return deckStatus;
                }).ToList()
                : (object)seats.Select(s => new { Seat_Available = false, ExpireDateTime = expire }).ToList();
            return Reply("0", "", new { BlockID = block.Id, SeatQty = seats.Count, Seed.BlockDurationInMinute, SeatStatus = status });
        }

        /// <summary>Turns the held depart (or, with refno, return) seats of the block into tickets
        /// of one booking, pending payment.</summary>
        private object Confirm(Query q, bool returnLeg)
        {
            var block = _blocks.FirstOrDefault(b => b.Id == q.Value("blockID"));
            if (block == null || !Live(block))
                return Reply("3", "Block not found or expired");
            string name = q.Value("PassengerName"), contact = q.Value("ContactNo");
            if (name == null || contact == null)
                return Reply("99", "Passenger name and contact number are required");
            var legs = block.Legs.Where(l => !l.Confirmed && (l.RouteType == "R") == returnLeg).ToList();
            if (legs.Count == 0)
                return Reply("3", "No held seats to confirm");
            if (returnLeg && block.Booking?.RefNo != q.Value("refno"))
                return Reply("3", "Depart booking not found");

            int.TryParse(q["InfantQty"], out int infants);
            var dobs = q.All("infantDob").Select(Query.Clean).Where(v => v != null).ToList();
            if (infants != dobs.Count)
                return Reply("99", "InfantQty does not match the infants' dates of birth");
            if (infants > legs.Sum(l => l.Adults) * Seed.InfantMultiplier)
                return Reply("99", $"At most {Seed.InfantMultiplier} infant(s) per adult");
            int.TryParse(q["discount"], out int discount);
            discount = Math.Max(0, Math.Min(100, discount));

            if (block.Booking == null)
                _bookings.Add(block.Booking = new Booking
                {
                    RefNo = "CR" + ++_lastRef, Block = block, Name = name, Contact = contact, Email = q.Value("Email"),
                    InfantQty = infants, InfantDobs = dobs
                });
            foreach (var leg in legs)
            {
                leg.Confirmed = true;
                leg.Discount = discount;
                for (int i = 0; i < leg.Seats.Count; i++)
                {
                    leg.Seats[i].TicketNo = "TK" + ++_lastTicket;
                    leg.Seats[i].Price = Math.Round((i < leg.Adults ? leg.Trip.Dep.TicketPrice : leg.Trip.Dep.ChildPrice) * (100 - discount) / 100m, 2);
                }
            }
            return Reply("0", "", new
            {
                ConfirmRefNo = block.Booking.RefNo,
                SeatDetails = legs.SelectMany(l => l.Seats).Select(s => new { SeatTicketNo = s.TicketNo, SeatName = s.Name, SeatID = s.Rc, SeatDeck = s.Deck })
            });
        }

        private object Release(Query q)
        {
            var block = _blocks.FirstOrDefault(b => b.Id == q.Value("blockID"))
                ?? _bookings.FirstOrDefault(b => b.RefNo == q.Value("RefNo"))?.Block;
            if (block == null)
                return Reply("3", "Block not found");
            if (block.Booking?.PaidAt != null)
                return Reply("99", $"Booking {block.Booking.RefNo} is paid and cannot be released");
            if (!block.Released)
            {
                block.Released = true;
                block.ReleaseStatus = q.Value("Status") ?? "RELEASED";
                block.ReleaseSource = q.Value("Source");
                block.ReleasedAt = Now;
            }
            return Reply("0", "");
        }

        private Booking FindBooking(Query q) =>
            _bookings.FirstOrDefault(b => b.RefNo == q.Value("RefNo") && b.Block.Id == q.Value("blockID"));

        private object UpdateSeat(Query q)
        {
            var booking = FindBooking(q);
            if (booking == null)
                return Reply("3", "Booking not found");
            if (booking.Block.Released)
                return Reply("99", $"Booking {booking.RefNo} was released ({booking.Block.ReleaseStatus})");
            booking.PaidAt = booking.PaidAt ?? Now;
            return Reply("0", "", new { ConfirmRefNo = booking.RefNo });
        }

        private object SendMail(Query q)
        {
            var booking = FindBooking(q);
            if (booking == null || !booking.Paid)
                return Reply("3", "Paid booking not found");
            if (booking.Email == null)
                return Reply("99", "No e-mail address for this booking");
            booking.MailsSentTo.Add(booking.Email);
            return Reply("0", "");
        }

        private Booking PaidBooking(string refNo, Func<Booking, bool> match) =>
            _bookings.FirstOrDefault(b => b.Paid && b.RefNo == refNo && match(b));

        private IEnumerable<(Leg Leg, Ticket Seat)> Tickets(Booking b) =>
            b.Block.Legs.Where(l => l.Confirmed).OrderBy(l => l.RouteType).SelectMany(l => l.Seats.Select(s => (l, s)));

        private object SearchItem(Booking b)
        {
            if (b == null)
                return Reply("3", "Booking not found");
            Func<Leg, object> info = leg => leg == null ? null : new
            {
                DepartureDate = leg.Trip.Date.ToString("dd-MMM-yyyy", Inv), DepartureTime = leg.Trip.Dep.Time, Destination = RouteName(leg.Trip),
                TicketInfo = leg.Seats.Select(s => new { BookingNo = s.TicketNo, SeatName = s.Name, TicketPrice = s.Price })
            };
            var ret = b.Block.Legs.FirstOrDefault(l => l.Confirmed && l.RouteType == "R");
            return Reply("0", "", new
            {
                IsTwoWay = ret != null, PackageRefNo = b.RefNo, LockID = b.Block.Id,
                DepartInfo = info(b.Block.Legs.FirstOrDefault(l => l.Confirmed && l.RouteType == "D")), ReturnInfo = info(ret)
            });
        }

        /// <summary>type 0: a summary page; 1: the ticket bkno; 2: a page per ticket of the booking.</summary>
        private object PrintPdf(Query q)
        {
            var b = PaidBooking(q.Value("refNo"), x => q.Value("blockID") == null || x.Block.Id == q.Value("blockID"));
            if (b == null)
                return Reply("3", "Paid booking not found");
            var tickets = Tickets(b).ToList();
            Func<(Leg Leg, Ticket Seat), List<string>> page = t => new List<string>
            {
                "BrinoRen bus ticket", "", $"Booking no: {t.Seat.TicketNo}", $"Confirmation no: {b.RefNo}", $"Passenger: {b.Name} ({b.Contact})",
                $"Route: {RouteName(t.Leg.Trip)}", $"Date: {t.Leg.Trip.Date.ToString("dd-MMM-yyyy", Inv)}",
                $"Time: {t.Leg.Trip.Dep.Time} - {t.Leg.Trip.ArrivalTime}", $"Seat: {t.Seat.Name}", $"Vehicle: {t.Leg.Trip.Dep.VehicleRegNo}",
                $"Price: {Seed.Currency} {t.Seat.Price.ToString("0.00", Inv)}"
            };
            List<List<string>> pages;
            switch (q["type"])
            {
                case "0":
                    var summary = new List<string> { "BrinoRen booking summary", "", $"Confirmation no: {b.RefNo}", $"Passenger: {b.Name} ({b.Contact})", "" };
                    summary.AddRange(tickets.Select(t => $"{t.Seat.TicketNo}  Seat {t.Seat.Name}  {t.Leg.Trip.Date.ToString("dd-MMM-yyyy", Inv)} {t.Leg.Trip.Dep.Time}  " +
                        $"{RouteName(t.Leg.Trip)}  {Seed.Currency} {t.Seat.Price.ToString("0.00", Inv)}"));
                    summary.Add("");
                    summary.Add($"Total: {Seed.Currency} {tickets.Sum(t => t.Seat.Price).ToString("0.00", Inv)}");
                    pages = new List<List<string>> { summary };
                    break;
                case "1":
                    var one = tickets.Where(t => t.Seat.TicketNo == q.Value("bkno")).ToList();
                    if (one.Count == 0)
                        return Reply("3", $"Ticket {q.Value("bkno")} not found in booking {b.RefNo}");
                    pages = one.Select(page).ToList();
                    break;
                case "2":
                    pages = tickets.Select(page).ToList();
                    break;
                default:
                    return Reply("1", "Unknown type");
            }
            var pdf = Pdf.Write(pages);
            return Reply("0", "", new { PdfString = Convert.ToBase64String(pdf), PdfByte = pdf });
        }

        private object GetTraveler(Query q)
        {
            if (!TryDate(q["DepartureDate"], out var date))
                return Reply("1", "Invalid DepartureDate");
            var trips = _bookings.Where(b => b.Paid && SameText(b.Name, q.Value("TravelerName")) && SameText(b.Contact, q.Value("HpNo")))
                .SelectMany(b => b.Block.Legs).Where(l => l.Confirmed && l.Trip.Date == date)
                .GroupBy(l => l.Trip.Id).Select(g => VehicleJson(g.First().Trip)).ToList();
            return trips.Count == 0 ? Reply("3", "No trip found") : Reply("0", "", new { VehiclesNoList = trips });
        }

        private object GetTrackByTrip(Query q)
        {
            if (!TryDate(q["DepartureDate"], out var date))
                return Reply("1", "Invalid DepartureDate");
            var route = FindRoute(q["DepartureLocation"], q["ArrivalLocation"]);
            if (route == null)
                return Reply("3", "No route");
            return Reply("0", "", new
            {
                TrackVehiclesInfoList = route.Departures.Select(d => VehicleJson(new Trip { Route = route, Dep = d, Date = date }))
            });
        }

        #endregion

        #region GPS server

        private object Gps(HttpListenerContext ctx, Query q)
        {
            var gps = Seed.Gps;
            string session = ctx.Request.Cookies["GpsSession"]?.Value;
            bool loggedIn = session != null && _gpsSessions.ContainsKey(session);
            switch (q["Method"]?.ToLowerInvariant())
            {
                case "userlogin":
                    if (!gps.Users.Contains(q["userName"]) || q["password"] != gps.Password)
                        return new { Res = "false", Desc = "Invalid user name or password" };
                    session = Guid.NewGuid().ToString("N");
                    _gpsSessions[session] = q["userName"];
                    ctx.Response.AppendHeader("Set-Cookie", $"GpsSession={session}; Path=/; HttpOnly");
                    return new { Res = "true", Desc = "Login successful" };
                case "getvehicledata":
                    if (!loggedIn)
                        return new { Res = "false", Desc = "Not logged in" };
                    return new
                    {
                        Res = "true",
                        Result = gps.Motorcades.Select(m => new
                        {
                            Motorcade = new { m.MotorcadeId, m.MotorcadeName },
                            Vehicles = m.Vehicles.Select(v => new { v.VehNoF, v.SystemNo })
                        })
                    };
                case "getvehiclelocation":
                    if (!loggedIn)
                        return new { Res = "false", Desc = "Not logged in" };
                    var vehicle = gps.Motorcades.SelectMany(m => m.Vehicles).FirstOrDefault(v => v.SystemNo == q["systemNo"]);
                    if (vehicle == null)
                        return new { Res = "false", Desc = "Vehicle not found" };
                    return new { Res = "true", Result = new[] { new { vehicle.Latitude, vehicle.Longitude } } };
                default:
                    return new { Res = "false", Desc = "Unknown method" };
            }
        }

        #endregion
    }
}
