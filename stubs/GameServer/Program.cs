// Stand-in for the game's servers: answers the game's HTTP requests (time, player IDs, daily
// scores, share image) locally. The game reaches it as an HTTP proxy (http_proxy=http://127.0.0.1:PORT),
// so requests arrive in absolute form ("GET http://any-host/path HTTP/1.1") and are answered by path only.
//
// Why TcpListener and not HttpListener: under Mono, HttpListener matches requests by the host in
// the absolute URL. A prefix "http://127.0.0.1:PORT/" or "http://localhost:PORT/" answers every other
// host with 400 "Invalid host". Only "http://*:PORT/" or "http://+:PORT/" accept any host, and
// those bind 0.0.0.0 (not loopback only). So this is a tiny HTTP/1.1 server on TcpListener bound
// to 127.0.0.1; it answers one request per connection and then closes it.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

class Entry
{
    public string id;
    public int score;
    public int potionScore;
    public int combinedScore;
    public string playername;
    public string potionIconData;
}

class Reply
{
    public int Status = 200;
    public string Type = "text/plain";
    public byte[] Body;
    public Reply(string text, int status = 200) { Body = Encoding.UTF8.GetBytes(text); Status = status; }
    public Reply(byte[] body, string type) { Body = body; Type = type; }
}

static class Program
{
    static string dataFile, key, iv;
    static Dictionary<string, List<Entry>> days = new Dictionary<string, List<Entry>>(); // "YYYY-M-D" -> entries
    static byte[] png = BlankPng(600, 315);
    static readonly object gate = new object();

    static string Setting(string name, string def)
    {
        string v = Environment.GetEnvironmentVariable(name);
        v = string.IsNullOrEmpty(v) ? def : v;
        Console.WriteLine(name + "=" + v);
        return v;
    }

    static void Main()
    {
        int port = int.Parse(Setting("GAME_SERVER_PORT", "8085"));
        dataFile = Setting("GAME_SERVER_DATA", "daily-scores.json");
        key = Setting("GAME_SERVER_KEY", "YOUR_32_CHAR_ENCRYPTION_KEY_HERE");
        iv = Setting("GAME_SERVER_IV", "YOUR_32_CHAR_IV_PLACEHOLDER_HERE");
        if (File.Exists(dataFile))
            days = JsonConvert.DeserializeObject<Dictionary<string, List<Entry>>>(File.ReadAllText(dataFile)) ?? days;

        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine("Listening on http://127.0.0.1:" + port + "/ (use it as http_proxy)");
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            ThreadPool.QueueUserWorkItem(_ => Serve(client));
        }
    }

    static void Serve(TcpClient client)
    {
        try
        {
            using (client)
            {
                client.ReceiveTimeout = 10000;
                NetworkStream stream = client.GetStream();
                var reader = new StreamReader(stream, Encoding.ASCII);
                string requestLine = reader.ReadLine();
                if (string.IsNullOrEmpty(requestLine)) return;
                while (!string.IsNullOrEmpty(reader.ReadLine())) { } // skip headers; no request bodies are needed

                string[] parts = requestLine.Split(' ');
                string method = parts[0], target = parts.Length > 1 ? parts[1] : "/";
                int scheme = target.IndexOf("://", StringComparison.Ordinal);
                if (scheme >= 0) // absolute form: drop "http://host"
                {
                    int slash = target.IndexOf('/', scheme + 3);
                    target = slash < 0 ? "/" : target.Substring(slash);
                }
                int q = target.IndexOf('?');
                string path = q < 0 ? target : target.Substring(0, q);
                var query = ParseQuery(q < 0 ? "" : target.Substring(q + 1));

                Reply reply;
                try { lock (gate) reply = Route(path, query); }
                catch (Exception e) { reply = new Reply("bad request: " + e.Message, 400); }

                string reason = reply.Status == 200 ? "OK" : reply.Status == 404 ? "Not Found" : "Bad Request";
                string head = "HTTP/1.1 " + reply.Status + " " + reason + "\r\nContent-Type: " + reply.Type +
                              "\r\nContent-Length: " + reply.Body.Length + "\r\nConnection: close\r\n\r\n";
                byte[] headBytes = Encoding.ASCII.GetBytes(head);
                stream.Write(headBytes, 0, headBytes.Length);
                if (method != "HEAD") stream.Write(reply.Body, 0, reply.Body.Length);
                Console.WriteLine(method + " " + path + " " + reply.Status);
            }
        }
        catch (Exception e) { Console.WriteLine("connection error: " + e.Message); }
    }

    static Dictionary<string, string> ParseQuery(string qs)
    {
        var result = new Dictionary<string, string>();
        foreach (string pair in qs.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
        {
            int eq = pair.IndexOf('=');
            string name = eq < 0 ? pair : pair.Substring(0, eq);
            string value = eq < 0 ? "" : pair.Substring(eq + 1);
            result[Uri.UnescapeDataString(name.Replace('+', ' '))] = Uri.UnescapeDataString(value.Replace('+', ' '));
        }
        return result;
    }

    static Reply Route(string path, Dictionary<string, string> query)
    {
        if (path == "/") return new Reply("ok");
        if (path.EndsWith("time.php")) return new Reply(DateTime.UtcNow.ToString("ddMMyyyyHHmmss"));
        if (path.EndsWith("getID.php")) return new Reply(Guid.NewGuid().ToString("N"));
        if (path.EndsWith("uploadDailyScore.php")) return Upload(query["info"]);
        if (path.EndsWith("displayDailyScores.php"))
        {
            var scores = Day(query).Select(e => new { e.score, e.potionScore, e.combinedScore, potionName = "", e.playername, e.potionIconData });
            return new Reply(JsonConvert.SerializeObject(new { scores }), 200) { Type = "application/json" };
        }
        if (path.EndsWith("getUserScore.php"))
        {
            List<Entry> day = Day(query);
            int index = day.FindIndex(e => e.id == query["id"]);
            if (index < 0) return new Reply("empty");
            Entry u = day[index];
            var user = new { u.score, u.potionScore, u.combinedScore, u.playername, u.potionIconData, rank = index + 1 };
            return new Reply(JsonConvert.SerializeObject(new { DailyUserHighscores = user })) { Type = "application/json" };
        }
        if (path.EndsWith("index.php")) return new Reply(png, "image/png");
        return new Reply("not found", 404);
    }

    static string DayKey(string year, string month, string day)
    {
        return int.Parse(year) + "-" + int.Parse(month) + "-" + int.Parse(day);
    }

    // That day's entries, best combinedScore first.
    static List<Entry> Day(Dictionary<string, string> query)
    {
        List<Entry> list;
        days.TryGetValue(DayKey(query["year"], query["month"], query["day"]), out list);
        return (list ?? new List<Entry>()).OrderByDescending(e => e.combinedScore).ToList();
    }

    // info = Base64(Rijndael-256 CBC, zero padding) of "ID,score,potionScore,combinedScore,username,YYYY-M-D,potionIconData"
    static Reply Upload(string info)
    {
        var rijndael = new RijndaelManaged { Padding = PaddingMode.Zeros, Mode = CipherMode.CBC, KeySize = 256, BlockSize = 256 };
        ICryptoTransform decryptor = rijndael.CreateDecryptor(Encoding.ASCII.GetBytes(key), Encoding.ASCII.GetBytes(iv));
        byte[] cipher = Convert.FromBase64String(info);
        byte[] plain = decryptor.TransformFinalBlock(cipher, 0, cipher.Length);
        string[] f = Encoding.ASCII.GetString(plain).TrimEnd('\0').Split(',');
        if (f.Length < 7) return new Reply("bad info", 400);

        var entry = new Entry
        {
            id = f[0], score = int.Parse(f[1]), potionScore = int.Parse(f[2]), combinedScore = int.Parse(f[3]),
            playername = string.Join(",", f, 4, f.Length - 6), // a name with commas keeps them
            potionIconData = f[f.Length - 1],
        };
        string[] date = f[f.Length - 2].Split('-');
        string dayKey = DayKey(date[0], date[1], date[2]);

        List<Entry> list;
        if (!days.TryGetValue(dayKey, out list)) days[dayKey] = list = new List<Entry>();
        int old = list.FindIndex(e => e.id == entry.id);
        if (old < 0) list.Add(entry);
        else if (entry.combinedScore > list[old].combinedScore) list[old] = entry;
        File.WriteAllText(dataFile, JsonConvert.SerializeObject(days, Formatting.Indented));
        return new Reply("ok");
    }

    // A plain white RGB PNG: signature, IHDR, one IDAT (zlib header + deflate + Adler-32), IEND.
    static byte[] BlankPng(int width, int height)
    {
        byte[] raw = new byte[height * (1 + width * 3)];
        for (int i = 0; i < raw.Length; i++) raw[i] = (byte)(i % (1 + width * 3) == 0 ? 0 : 255); // filter byte 0, then white

        var zlib = new MemoryStream();
        zlib.WriteByte(0x78); zlib.WriteByte(0x9C);
        using (var deflate = new DeflateStream(zlib, CompressionMode.Compress, true)) deflate.Write(raw, 0, raw.Length);
        uint a = 1, b = 0;
        foreach (byte x in raw) { a = (a + x) % 65521; b = (b + a) % 65521; }
        WriteUInt(zlib, (b << 16) | a);

        var ihdr = new MemoryStream();
        WriteUInt(ihdr, (uint)width); WriteUInt(ihdr, (uint)height);
        ihdr.Write(new byte[] { 8, 2, 0, 0, 0 }, 0, 5); // 8-bit, RGB, deflate, no filter method, no interlace

        var png = new MemoryStream();
        png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
        Chunk(png, "IHDR", ihdr.ToArray());
        Chunk(png, "IDAT", zlib.ToArray());
        Chunk(png, "IEND", new byte[0]);
        return png.ToArray();
    }

    static void Chunk(Stream s, string type, byte[] data)
    {
        byte[] typeAndData = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
        WriteUInt(s, (uint)data.Length);
        s.Write(typeAndData, 0, typeAndData.Length);
        uint crc = 0xFFFFFFFF;
        foreach (byte x in typeAndData)
        {
            crc ^= x;
            for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
        }
        WriteUInt(s, crc ^ 0xFFFFFFFF);
    }

    static void WriteUInt(Stream s, uint v)
    {
        s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }, 0, 4);
    }
}
