// Stand-in for the booking and GPS servers' data: the seed file's shape, the trips made from it,
// the holds and bookings the server keeps between calls, the raw query reader and a small PDF writer.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;

namespace BrinoRen.Server
{
    /// <summary>The contents of seed.json. Tests may change it while the server runs.</summary>
    public class Seed
    {
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
        public string Currency { get; set; }
        public int InfantMultiplier { get; set; }
        public int BlockDurationInMinute { get; set; }
        public int DaysAhead { get; set; }
        /// <summary>Trips also run this many days before today, so a ticket already past can be had (default 0).</summary>
        public int DaysBack { get; set; }
        public string OnlineBanking { get; set; }
        public VersionSeed Version { get; set; }
        public GroupDiscountSeed GroupDiscount { get; set; }
        public List<LocationSeed> Locations { get; set; }
        public List<RouteSeed> Routes { get; set; }
        public List<SeatTemplateSeed> SeatTemplates { get; set; }
        public GpsSeed Gps { get; set; }
        public List<CompanyProfileSeed> CompanyProfile { get; set; }

        public static Seed Load(string path) => JsonConvert.DeserializeObject<Seed>(File.ReadAllText(path));
    }

    public class VersionSeed
    {
        public string VersionNumber { get; set; }
        public string VersionNumberAndroid { get; set; }
        public bool ForceUpdate { get; set; }
        public bool ForceUpdateAndroid { get; set; }
        public bool IsUpdating { get; set; }
        public bool IsUpdatingAndroid { get; set; }
        public string VersionThreshold { get; set; }
    }

    public class GroupDiscountSeed
    {
        public int OneWayCount { get; set; }
        public int TwoWayCount { get; set; }
        public int OneWayPercentage { get; set; }
        public int TwoWayPercentage { get; set; }
    }

    public class LocationSeed
    {
        public string LocationCode { get; set; }
        public string LocationName { get; set; }
    }

    public class RouteSeed
    {
        public string From { get; set; }
        public string To { get; set; }
        public int DurationMinutes { get; set; }
        public List<DepartureSeed> Departures { get; set; }
    }

    /// <summary>One departure of a route, run every day.</summary>
    public class DepartureSeed
    {
        public string Time { get; set; }
        public string VehicleRegNo { get; set; }
        public int Deck { get; set; }
        public string SeatTemplateCode1_UpperDeck { get; set; }
        public string SeatTemplateCode2_LowerDeck { get; set; }
        public decimal TicketPrice { get; set; }
        public decimal ChildPrice { get; set; }
        public bool AllowSeat { get; set; }
        public bool AllowGroupDiscount { get; set; }
        public bool IsEarlyBird { get; set; }
    }

    /// <summary>Rows: up to 12 strings of 4 characters, one per column; a letter is a seat
    /// (named NamePrefix + row + letter, e.g. "1A"), any other character an empty position.</summary>
    public class SeatTemplateSeed
    {
        public string SeatTemplateCode { get; set; }
        public string SeatTemplateName { get; set; }
        public string NamePrefix { get; set; }
        public List<string> Rows { get; set; }

        /// <summary>Active seats in row order: (RC_RRCC, seat name).</summary>
        public IEnumerable<(string Rc, string Name)> Seats()
        {
            for (int r = 1; r <= 12; r++)
            {
                string row = Rows != null && r <= Rows.Count ? Rows[r - 1] : "";
                for (int c = 1; c <= 4; c++)
                    if (c <= row.Length && char.IsLetter(row[c - 1]))
                        yield return ($"RC_{r:D2}{c:D2}", $"{NamePrefix}{r}{row[c - 1]}");
            }
        }
    }

    public class GpsSeed
    {
        public string Password { get; set; }
        public List<string> Users { get; set; }
        public List<MotorcadeSeed> Motorcades { get; set; }
    }

    public class MotorcadeSeed
    {
        public string MotorcadeId { get; set; }
        public string MotorcadeName { get; set; }
        public List<VehicleSeed> Vehicles { get; set; }
    }

    public class VehicleSeed
    {
        public string VehNoF { get; set; }
        public string SystemNo { get; set; }
        public string Latitude { get; set; }
        public string Longitude { get; set; }
    }

    public class CompanyProfileSeed
    {
        public string CompanyName { get; set; }
        public string Address { get; set; }
        public string Department { get; set; }
        public string ContactPerson { get; set; }
        public string Email { get; set; }
        public string Website { get; set; }
        public List<string> Tels { get; set; }
        public List<string> Faxs { get; set; }
    }

    /// <summary>A departure on one date. Id: FROM-TO-yyyyMMdd-HHmm.</summary>
    internal class Trip
    {
        public RouteSeed Route;
        public DepartureSeed Dep;
        public DateTime Date;

        public string Id => $"{Route.From}-{Route.To}-{Date:yyyyMMdd}-{Dep.Time.Replace(":", "")}";
        public string ArrivalTime => DateTime.Today.Add(TimeSpan.Parse(Dep.Time, CultureInfo.InvariantCulture))
            .AddMinutes(Route.DurationMinutes).ToString("HH:mm", CultureInfo.InvariantCulture);
        public IEnumerable<int> Decks => Enumerable.Range(1, Dep.Deck == 2 ? 2 : 1);

        /// <summary>Deck 1 is the upper (or only) deck, deck 2 the lower deck of a two-deck coach.</summary>
        public string TemplateCode(int deck) => deck == 1 ? Dep.SeatTemplateCode1_UpperDeck ?? Dep.SeatTemplateCode2_LowerDeck
            : deck == 2 && Dep.Deck == 2 ? Dep.SeatTemplateCode2_LowerDeck : null;
    }

    /// <summary>Seats held together under one BlockID: one leg per trip (D, or D and R).</summary>
    internal class Block
    {
        public string Id;
        public DateTime Expires;
        public List<Leg> Legs = new List<Leg>();
        public Booking Booking;
        public bool Released;
        public string ReleaseStatus, ReleaseSource;
        public DateTime ReleasedAt;
    }

    internal class Leg
    {
        public Trip Trip;
        public string RouteType;
        public int Adults;
        public bool EarlyBird, Confirmed;
        public int Discount;
        public List<Ticket> Seats = new List<Ticket>();
    }

    internal class Ticket
    {
        public int Deck;
        public string Rc, Name, TicketNo;
        public decimal Price;
    }

    internal class Booking
    {
        public string RefNo;
        public Block Block;
        public string Name, Contact, Email;
        public int InfantQty;
        public List<string> InfantDobs;
        public DateTime? PaidAt;
        public List<string> MailsSentTo = new List<string>();

        public bool Paid => PaidAt != null && !Block.Released;
    }

    /// <summary>The query as the app sends it: values not URL-encoded, names in any case,
    /// some names repeated.</summary>
    internal class Query
    {
        private readonly List<KeyValuePair<string, string>> _pairs = new List<KeyValuePair<string, string>>();

        public Query(string raw)
        {
            foreach (var part in raw.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int i = part.IndexOf('=');
                _pairs.Add(new KeyValuePair<string, string>(Uri.UnescapeDataString(i < 0 ? part : part.Substring(0, i)),
                    i < 0 ? "" : Uri.UnescapeDataString(part.Substring(i + 1))));
            }
        }

        /// <summary>First value of the name, as sent (null when absent).</summary>
        public string this[string name] => All(name).FirstOrDefault();

        /// <summary>First value, trimmed; null when absent, empty or "null".</summary>
        public string Value(string name) => Clean(this[name]);

        public List<string> All(string name) =>
            _pairs.Where(p => string.Equals(p.Key, name, StringComparison.OrdinalIgnoreCase)).Select(p => p.Value).ToList();

        public static string Clean(string v) =>
            string.IsNullOrWhiteSpace(v) || v.Trim().Equals("null", StringComparison.OrdinalIgnoreCase) ? null : v.Trim();
    }

    /// <summary>Writes a PDF 1.4 file with one page of Helvetica text lines per entry.</summary>
    internal static class Pdf
    {
        public static byte[] Write(IEnumerable<List<string>> pages)
        {
            var objects = new List<string> { "<< /Type /Catalog /Pages 2 0 R >>", null, "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>" };
            var kids = new List<string>();
            foreach (var lines in pages)
            {
                var text = new StringBuilder("BT /F1 12 Tf 16 TL 50 790 Td\n");
                foreach (var line in lines)
                    text.Append('(').Append(Escape(line)).Append(") Tj T*\n");
                text.Append("ET");
                objects.Add($"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents {objects.Count + 2} 0 R >>");
                kids.Add($"{objects.Count} 0 R");
                objects.Add($"<< /Length {text.Length} >>\nstream\n{text}\nendstream");
            }
            objects[1] = $"<< /Type /Pages /Kids [{string.Join(" ", kids)}] /Count {kids.Count} >>";

            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
            }
            int xref = pdf.Length;
            pdf.Append($"xref\n0 {objects.Count + 1}\n0000000000 65535 f \n");
            foreach (var offset in offsets)
                pdf.Append($"{offset:D10} 00000 n \n");
            pdf.Append($"trailer\n<< /Size {objects.Count + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            return Encoding.ASCII.GetBytes(pdf.ToString());
        }

        private static string Escape(string s)
        {
            var sb = new StringBuilder();
            foreach (char c in s ?? "")
            {
                if (c == '\\' || c == '(' || c == ')') sb.Append('\\').Append(c);
                else sb.Append(c >= ' ' && c < 127 ? c : '?');
            }
            return sb.ToString();
        }
    }
}
