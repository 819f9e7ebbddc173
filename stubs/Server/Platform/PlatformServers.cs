// Stand-in of the partner platform's user-data (/userdata/), log (/log/) and image (/images/) servers.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Server.Loyalty;

namespace Server.Platform
{
    internal class PlatformServers
    {
        private readonly Host _host;

        public PlatformServers(Host host)
        {
            _host = host;
        }

        private State State { get { return _host.State; } }

        /// <summary>
        /// POST /userdata/send-user-data: the personal-info answers the user saved; they become the
        /// client's answers that the next sync reports.
        /// </summary>
        public void HandleUserData(Exchange exchange)
        {
            bool encrypted;
            var body = Transport.ReadBody(exchange, out encrypted);
            const string type = "send-user-data";
            string reply;
            try
            {
                var request = X.Parse(body);
                lock (State.Lock)
                {
                    var client = State.Client(X.Attr(request, "client-id"));
                    if (client == null || X.Int(X.Attr(request, "public-id"), client.PublicId) != client.PublicId)
                    {
                        reply = LoyaltyServer.ErrorDocument(type, "not-registered", "Unknown client");
                    }
                    else
                    {
                        reply = X.Write(X.Response(type, X.A("result", TakeAnswers(client, request))));
                    }
                }
            }
            catch (Exception e)
            {
                reply = LoyaltyServer.ErrorDocument(type, "bad-request", "Malformed request: " + e.Message);
            }
            Transport.Reply(exchange, reply, encrypted);
        }

        /// <summary>
        /// Takes the answers when each is valid for its question (an e-mail with '@', a phone of 10
        /// to 15 digits, a date as the app writes it); false leaves the stored answers as they were.
        /// </summary>
        private bool TakeAnswers(Client client, XElement request)
        {
            var answers = new List<PersonalAnswer>();
            foreach (var element in request.Elements("entered-answer"))
            {
                var id = X.Int(X.Attr(element, "question-id"));
                var question = _host.Catalogue.Questions.FirstOrDefault(q => q.Id == id);
                var value = (X.Text(element, "answer") ?? "").Trim();
                if (question == null)
                {
                    return false;
                }
                if (value.Length > 0 && ((question.Type == "edit-email" && !value.Contains("@"))
                    || (question.Type == "edit-phone" && (X.Digits(value).Length < 10 || X.Digits(value).Length > 15))
                    || (question.Type == "date" && !X.Date(value, out _))))
                {
                    _host.Log(client + " sent an invalid answer to question " + id + ": " + value);
                    return false;
                }
                answers.Add(new PersonalAnswer { QuestionId = id, Type = question.Type, Value = value });
            }
            foreach (var answer in answers)
            {
                client.Answers[answer.QuestionId] = answer;
            }
            client.AnswersTimestamp = Math.Max(Math.Max(client.AnswersTimestamp + 1, X.Long(X.Attr(request, "last-edit-timestamp"))), State.Now);
            _host.Log(client + " saved " + answers.Count + " personal answers");
            return true;
        }

        /// <summary>
        /// POST /log/{public id}: keeps the batch of logs (and the analytics blackbox).
        /// </summary>
        public void HandleLog(Exchange exchange)
        {
            bool encrypted;
            var body = Transport.ReadBody(exchange, out encrypted);
            var segments = exchange.Segments;
            var batch = new LogBatch { PublicId = segments.Length > 1 ? X.Int(segments[1]) : 0, Received = State.Now };
            try
            {
                var request = X.Parse(body);
                batch.Build = X.Attr(request, "build");
                batch.PlatformId = X.Attr(request, "platform-id");
                batch.ClientTimestamp = X.Long(X.Attr(request, "timestamp"));
                foreach (var log in request.Elements("log"))
                {
                    batch.Logs.Add(new LogLine { Timestamp = X.Long(X.Attr(log, "timestamp")), Level = X.Attr(log, "level"), Text = log.Value });
                }
                var blackbox = request.Element("blackbox");
                batch.Blackbox = blackbox == null ? null : blackbox.Value;
            }
            catch (Exception e)
            {
                Transport.Reply(exchange, LoyaltyServer.ErrorDocument("log", "bad-request", "Malformed logs: " + e.Message), encrypted);
                return;
            }
            lock (State.Lock)
            {
                State.LogBatches.Add(batch);
            }
            Transport.Reply(exchange, X.Write(X.Response("log", X.A("accepted", batch.Logs.Count))), encrypted);
        }

        /// <summary>
        /// GET /images/?{image part}&amp;nocache=..&amp;width=..&amp;height=..[&amp;type=..]: a PNG of the asked
        /// size, drawn from the image part (each picture has its own colours).
        /// </summary>
        public void HandleImage(Exchange exchange)
        {
            var width = Math.Min(2048, Math.Max(1, X.Int(exchange.Q("width"), 100)));
            var height = Math.Min(2048, Math.Max(1, X.Int(exchange.Q("height"), 100)));
            var part = string.Join("&", exchange.QueryValues.Where(pair => pair.Key != "nocache" && pair.Key != "width" && pair.Key != "height").Select(pair => pair.Key + "=" + pair.Value));
            exchange.Bytes(Png.Picture(width, height, part), "image/png");
        }
    }

    /// <summary>
    /// A small PNG encoder (8-bit RGB, zlib data).
    /// </summary>
    public static class Png
    {
        private static readonly uint[] CrcTable = MakeCrcTable();

        public static byte[] Picture(int width, int height, string seed)
        {
            var hash = (uint)seed.Aggregate(17, (h, c) => unchecked(h * 31 + c));
            var r = (byte)(64 + hash % 160);
            var g = (byte)(64 + (hash >> 8) % 160);
            var b = (byte)(64 + (hash >> 16) % 160);
            var border = Math.Max(1, Math.Min(width, height) / 20);
            return Encode(width, height, (x, y) =>
            {
                if (x < border || y < border || x >= width - border || y >= height - border)
                {
                    return new[] { (byte)(r / 2), (byte)(g / 2), (byte)(b / 2) };
                }
                var band = ((x + y) * 8 / Math.Max(1, width + height)) % 2 == 0;
                return band ? new[] { r, g, b } : new[] { (byte)Math.Min(255, r + 40), (byte)Math.Min(255, g + 40), (byte)Math.Min(255, b + 40) };
            });
        }

        public static byte[] Encode(int width, int height, Func<int, int, byte[]> pixel)
        {
            var raw = new byte[height * (1 + width * 3)];
            var index = 0;
            for (int y = 0; y < height; y++)
            {
                raw[index++] = 0;
                for (int x = 0; x < width; x++)
                {
                    var rgb = pixel(x, y);
                    raw[index++] = rgb[0];
                    raw[index++] = rgb[1];
                    raw[index++] = rgb[2];
                }
            }
            byte[] data;
            using (var memory = new MemoryStream())
            {
                using (var zlib = new ZLibStream(memory, CompressionLevel.Fastest, true))
                {
                    zlib.Write(raw, 0, raw.Length);
                }
                data = memory.ToArray();
            }
            using (var output = new MemoryStream())
            {
                output.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
                var header = new byte[13];
                WriteInt(header, 0, (uint)width);
                WriteInt(header, 4, (uint)height);
                header[8] = 8;
                header[9] = 2;
                Chunk(output, "IHDR", header);
                Chunk(output, "IDAT", data);
                Chunk(output, "IEND", new byte[0]);
                return output.ToArray();
            }
        }

        private static void Chunk(Stream output, string type, byte[] data)
        {
            var length = new byte[4];
            WriteInt(length, 0, (uint)data.Length);
            output.Write(length, 0, 4);
            var typeBytes = Encoding.ASCII.GetBytes(type);
            output.Write(typeBytes, 0, 4);
            output.Write(data, 0, data.Length);
            var crc = 0xFFFFFFFFu;
            foreach (var b in typeBytes.Concat(data))
            {
                crc = CrcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            }
            var crcBytes = new byte[4];
            WriteInt(crcBytes, 0, crc ^ 0xFFFFFFFFu);
            output.Write(crcBytes, 0, 4);
        }

        private static void WriteInt(byte[] buffer, int offset, uint value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        private static uint[] MakeCrcTable()
        {
            var table = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                var c = n;
                for (int k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                }
                table[n] = c;
            }
            return table;
        }
    }
}
