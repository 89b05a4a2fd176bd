// Stand-in for the picture server's /interface/simple (pics.livejournal.com), which this machine
// cannot reach: it gives out challenges, checks challenge-response logins and keeps uploaded
// pictures in memory. Listens on 127.0.0.1 only.
// Start alone: dotnet run --project stubs/PicServer -- PORT USER PASSWORD
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Stubs
{
	public class PicServer : IDisposable
	{
		public const int ErrUser = 100, ErrAuth = 101, ErrLength = 102, ErrMD5 = 103, ErrMode = 104;

		string user, password;
		TcpListener listener;
		/// <summary>
		/// Challenges given out and not used yet.
		/// </summary>
		HashSet<string> challenges = new HashSet<string>();
		int uploads;

		/// <summary>
		/// Uploaded pictures by file name.
		/// </summary>
		public ConcurrentDictionary<string, byte[]> Pictures = new ConcurrentDictionary<string, byte[]>();

		public int Port
		{
			get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
		}

		/// <param name="port">0 takes a free port</param>
		public PicServer(int port, string user, string password)
		{
			this.user = user;
			this.password = password;
			listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			Task.Run(Accept);
		}

		static void Main(string[] args)
		{
			var server = new PicServer(int.Parse(args[0]), args[1], args[2]);
			Console.WriteLine("Picture server stand-in on 127.0.0.1:" + server.Port + " for user " + args[1] + "; Ctrl+C ends it.");
			Thread.Sleep(Timeout.Infinite);
		}

		public void Dispose()
		{
			listener.Stop();
		}

		async Task Accept()
		{
			while (true)
			{
				TcpClient client;
				try
				{
					client = await listener.AcceptTcpClientAsync();
				}
				catch (Exception)
				{
					return; // stopped
				}
				_ = Task.Run(() => Serve(client));
			}
		}

		/// <summary>
		/// Reads one request, answers with an HTTP/1.0 status line, headers, an empty line and an XML
		/// body with no empty line in it, then closes the connection.
		/// </summary>
		void Serve(TcpClient client)
		{
			using (client)
			{
				var input = new BufferedStream(client.GetStream());
				var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				string line = ReadLine(input); // request line
				while (!string.IsNullOrEmpty(line = ReadLine(input)))
				{
					int colon = line.IndexOf(':');
					if (colon > 0)
						headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
				}
				string body;
				switch (headers.GetValueOrDefault("X-FB-Mode"))
				{
					case "GetChallenges": body = GetChallenges(headers); break;
					case "UploadPic": body = UploadPic(headers, input); break;
					default: body = Error(ErrMode, "Unknown mode"); break;
				}
				byte[] reply = Encoding.UTF8.GetBytes("HTTP/1.0 200 OK\r\nContent-Type: text/xml\r\n\r\n"
					+ "<?xml version=\"1.0\"?>\r\n<FBResponse>" + body + "</FBResponse>\r\n");
				client.GetStream().Write(reply, 0, reply.Length);
			}
		}

		string GetChallenges(Dictionary<string, string> headers)
		{
			var reply = new StringBuilder("<GetChallengesResponse>");
			int qty = int.Parse(headers.GetValueOrDefault("X-FB-GetChallenges.Qty", "1"));
			for (int i = 0; i < qty; i++)
			{
				string challenge = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
				lock (challenges)
					challenges.Add(challenge);
				reply.Append("<Challenge>" + challenge + "</Challenge>");
			}
			return reply + "</GetChallengesResponse>";
		}

		string UploadPic(Dictionary<string, string> headers, Stream input)
		{
			byte[] data = new byte[int.Parse(headers.GetValueOrDefault("Content-Length", "0"))];
			input.ReadExactly(data);

			if (headers.GetValueOrDefault("X-FB-User") != user)
				return Error(ErrUser, "Unknown user");
			// crp:CHALLENGE:MD5(CHALLENGE + MD5(password)); a challenge counts once, right or wrong.
			string[] auth = headers.GetValueOrDefault("X-FB-Auth", "").Split(':');
			bool given;
			lock (challenges)
				given = auth.Length == 3 && challenges.Remove(auth[1]);
			if (!given || auth[0] != "crp" || auth[2] != MD5Hex(Encoding.UTF8.GetBytes(auth[1] + MD5Hex(Encoding.UTF8.GetBytes(password)))))
				return Error(ErrAuth, "Invalid login");
			if (headers.GetValueOrDefault("X-FB-UploadPic.ImageLength") != data.Length.ToString())
				return Error(ErrLength, "Image length does not match");
			if (headers.GetValueOrDefault("X-FB-UploadPic.MD5") != MD5Hex(data))
				return Error(ErrMD5, "Image MD5 does not match");

			string name = headers.GetValueOrDefault("X-FB-UploadPic.Meta.Filename", "");
			Pictures[name] = data;
			int id = Interlocked.Increment(ref uploads);
			return "<UploadPicResponse><PicID>" + id + "</PicID><URL>http://127.0.0.1:" + Port + "/pic/" + id + "/"
				+ Uri.EscapeDataString(name) + "</URL></UploadPicResponse>";
		}

		static string Error(int code, string text)
		{
			return "<Error code=\"" + code + "\">" + text + "</Error>";
		}

		static string MD5Hex(byte[] data)
		{
			return Convert.ToHexString(MD5.HashData(data)).ToLowerInvariant();
		}

		static string ReadLine(Stream input)
		{
			var line = new StringBuilder();
			int b;
			while ((b = input.ReadByte()) != -1 && b != '\n')
				line.Append((char)b);
			return line.ToString().TrimEnd('\r');
		}
	}
}
