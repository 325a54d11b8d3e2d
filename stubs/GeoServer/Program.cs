// Replacement of the IP-geolocation and coordinates-to-country web services (stand-in): answers /json.gp (geoplugin.net) and /countryCode (ws.geonames.org) from a ranges file on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public sealed class GeoServer : IDisposable {
	// A /countryCode point farther than this from every row has no country.
	const double MaxKm = 2000;
	static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

	class Row { public byte[] net; public int bits; public string code; public double lat, lng; }

	readonly List<Row> rows = new List<Row>();
	readonly TcpListener listener;
	public int Port { get; private set; }

	/// <summary>Listens on 127.0.0.1:port (0 = any free port) with the rows of rangesFile (null = no rows).</summary>
	public static GeoServer Start(int port, string rangesFile) {
		return new GeoServer(port, rangesFile == null ? new string[0] : File.ReadAllLines(rangesFile));
	}

	GeoServer(int port, string[] lines) {
		foreach (string line in lines) {
			string[] f = line.Split('#')[0].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (f.Length < 4) continue;
			string[] cidr = f[0].Split('/');
			byte[] net = IPAddress.Parse(cidr[0]).GetAddressBytes();
			rows.Add(new Row { net = net, bits = cidr.Length > 1 ? int.Parse(cidr[1]) : net.Length * 8, code = f[1], lat = Num(f[2]), lng = Num(f[3]) });
		}
		listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		Port = ((IPEndPoint)listener.LocalEndpoint).Port;
		Task.Run(Accept);
	}

	public void Dispose() { listener.Stop(); }

	async Task Accept() {
		while (true) {
			TcpClient client;
			try { client = await listener.AcceptTcpClientAsync(); }
			catch (Exception) { return; }
			_ = Task.Run(() => Serve(client));
		}
	}

	void Serve(TcpClient client) {
		using (client) try {
			client.ReceiveTimeout = 5000;
			NetworkStream s = client.GetStream();
			var head = new StringBuilder();
			var buf = new byte[4096];
			int n;
			while (!head.ToString().Contains("\r\n\r\n") && head.Length < 16384 && (n = s.Read(buf, 0, buf.Length)) > 0)
				head.Append(Encoding.ASCII.GetString(buf, 0, n));
			string[] target = head.ToString().Split(' ');
			string path = target.Length > 1 ? target[1] : "/";
			var query = new Dictionary<string, string>();
			int qpos = path.IndexOf('?');
			if (qpos >= 0) {
				foreach (string kv in path.Substring(qpos + 1).Split('&')) {
					string[] p = kv.Split('=', 2);
					query[p[0]] = p.Length > 1 ? Uri.UnescapeDataString(p[1]) : string.Empty;
				}
				path = path.Substring(0, qpos);
			}
			string status = "200 OK", type = "text/plain", body;
			if (path == "/json.gp") {
				// The address looked up is the connecting socket's, which on this loopback
				// listener is a loopback address, and an ip query parameter is ignored;
				// geoPlugin's json.gp answers for the ip parameter when one is given.
				IPAddress ip = ((IPEndPoint)client.Client.RemoteEndPoint).Address;
				if (ip.IsIPv4MappedToIPv6) ip = ip.MapToIPv4();
				Row r = rows.Find(x => InRange(ip.GetAddressBytes(), x));
				type = "application/json";
				body = "{\"countryCode\":\"" + (r == null ? "XX" : r.code) + "\",\"latitude\":\"" + (r == null ? "0" : r.lat.ToString(Inv)) + "\",\"longitude\":\"" + (r == null ? "0" : r.lng.ToString(Inv)) + "\",\"ip\":\"" + ip + "\"}";
			}
			else if (path == "/countryCode" && query.ContainsKey("lat") && query.ContainsKey("lng")) {
				// The nearest row within MaxKm gives the code, and no username is asked for;
				// GeoNames' countryCode requires a username and finds the country whose borders
				// hold the point.
				double lat = Num(query["lat"]), lng = Num(query["lng"]), best = MaxKm;
				body = string.Empty;
				foreach (Row r in rows) {
					double d = Km(lat, lng, r.lat, r.lng);
					if (d <= best) { best = d; body = r.code; }
				}
				if (body.Length == 0) status = "404 Not Found";
			}
			else { status = "404 Not Found"; body = string.Empty; }
			Console.WriteLine("GeoServer: " + head.ToString().Split('\r')[0] + " -> " + status + " " + body);
			byte[] b = Encoding.UTF8.GetBytes(body);
			byte[] h = Encoding.ASCII.GetBytes("HTTP/1.0 " + status + "\r\nContent-Type: " + type + "\r\nContent-Length: " + b.Length + "\r\nConnection: close\r\n\r\n");
			s.Write(h, 0, h.Length);
			s.Write(b, 0, b.Length);
		}
		catch (Exception e) { Console.WriteLine("GeoServer: " + e.Message); }
	}

	static bool InRange(byte[] a, Row r) {
		if (a.Length != r.net.Length) return false;
		for (int i = 0; i < r.bits; i++) if (((a[i / 8] ^ r.net[i / 8]) & (0x80 >> (i % 8))) != 0) return false;
		return true;
	}

	// Numbers take a decimal point, as the web service reads them.
	static double Num(string s) { return double.Parse(s, NumberStyles.Float, Inv); }

	static double Km(double lat1, double lng1, double lat2, double lng2) {
		double r = Math.PI / 180, dlat = (lat2 - lat1) * r, dlng = (lng2 - lng1) * r;
		double h = Math.Sin(dlat / 2) * Math.Sin(dlat / 2) + Math.Cos(lat1 * r) * Math.Cos(lat2 * r) * Math.Sin(dlng / 2) * Math.Sin(dlng / 2);
		return 2 * 6371 * Math.Asin(Math.Min(1, Math.Sqrt(h)));
	}

	/// <summary>Usage: GeoServer [port (8080)] [ranges file (ranges.txt beside the build)]</summary>
	public static void Main(string[] args) {
		int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
		string file = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "ranges.txt");
		using (GeoServer server = Start(port, file)) {
			Console.WriteLine("GeoServer: http://127.0.0.1:" + server.Port + "/ with " + server.rows.Count + " rows from " + file + " (set WWW_REDIRECT=http://127.0.0.1:" + server.Port + ")");
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
