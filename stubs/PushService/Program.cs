// Stand-in for the browsers' push services (Web Push, RFC 8030), which are outside servers.
// It plays the browser's side too: it makes the subscriptions (key pair and auth secret) that a
// browser hands to the web page, so that it can read what is pushed to them.
//
//   dotnet PushService.dll [--port N]        listens on 127.0.0.1 (port 0 = a free one) and prints
//                                            "Listening on http://127.0.0.1:PORT/"
//   POST /subscribe   body: the application server's VAPID public key (base64url)
//                     -> 200, the subscription JSON {endpoint, expirationTime, keys{p256dh, auth}}
//   POST /gone/ID     marks subscription ID as unsubscribed: pushes to it get 410 Gone from then on
//   POST /push/ID     a push message: 404 for an unknown subscription, 410 for a gone one, 401 when
//                     the VAPID JWT (Authorization "WebPush <jwt>", key in Crypto-Key p256ecdsa=)
//                     is missing, expired, for another audience or not signed by the key, 403 when
//                     that key is not the one the subscription was made for; else the payload is
//                     decrypted (Content-Encoding aesgcm, the form the sending library uses), kept,
//                     and the answer is 201 Created
//   GET  /received    -> JSON array of what was kept: {subscription, ttl, payload}
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace PushService
{
	class Subscription
	{
		public ECDiffieHellman Key;
		public byte[] Auth;
		public byte[] ServerKey;
		public bool Gone;
	}

	class Received
	{
		public string subscription { get; set; }
		public int ttl { get; set; }
		public string payload { get; set; }
	}

	static class Program
	{
		static readonly Dictionary<string, Subscription> subscriptions = new Dictionary<string, Subscription>();
		static readonly List<Received> received = new List<Received>();
		static string origin;

		static void Main(string[] args)
		{
			int port = 0;
			for (int i = 0; i < args.Length - 1; i++)
				if (args[i] == "--port") port = int.Parse(args[i + 1]);
			if (port == 0)
			{
				var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			origin = "http://127.0.0.1:" + port;
			var listener = new HttpListener();
			listener.Prefixes.Add(origin + "/");
			listener.Start();
			Console.WriteLine("Listening on " + origin + "/");
			while (true)
			{
				HttpListenerContext context = listener.GetContext();
				try
				{
					lock (subscriptions)
						Handle(context);
				}
				catch (Exception ex)
				{
					Console.Error.WriteLine(ex);
					try { Answer(context, 500, ex.Message); } catch (ObjectDisposedException) { }
				}
			}
		}

		static void Handle(HttpListenerContext context)
		{
			HttpListenerRequest request = context.Request;
			string[] path = request.Url.AbsolutePath.Trim('/').Split('/');
			byte[] body;
			using (var ms = new MemoryStream())
			{
				request.InputStream.CopyTo(ms);
				body = ms.ToArray();
			}

			if (request.HttpMethod == "GET" && path[0] == "received")
			{
				Answer(context, 200, JsonSerializer.Serialize(received));
			}
			else if (request.HttpMethod == "POST" && path[0] == "subscribe")
			{
				string id = Guid.NewGuid().ToString("N");
				var sub = new Subscription
				{
					Key = ECDiffieHellman.Create(ECCurve.NamedCurves.nistP256),
					Auth = RandomNumberGenerator.GetBytes(16),
					ServerKey = Base64Url(Encoding.ASCII.GetString(body).Trim()),
				};
				subscriptions[id] = sub;
				Answer(context, 200, JsonSerializer.Serialize(new
				{
					endpoint = origin + "/push/" + id,
					expirationTime = (long?)null,
					keys = new { p256dh = Base64Url(PublicPoint(sub.Key)), auth = Base64Url(sub.Auth) },
				}));
			}
			else if (request.HttpMethod == "POST" && path.Length == 2 && path[0] == "gone" && subscriptions.ContainsKey(path[1]))
			{
				subscriptions[path[1]].Gone = true;
				Answer(context, 200, "");
			}
			else if (request.HttpMethod == "POST" && path.Length == 2 && path[0] == "push")
			{
				Subscription sub;
				if (!subscriptions.TryGetValue(path[1], out sub))
				{
					Answer(context, 404, "no such subscription");
					return;
				}
				if (sub.Gone)
				{
					Answer(context, 410, "subscription gone");
					return;
				}
				string error = CheckVapid(request, sub);
				if (error != null)
				{
					Answer(context, error.StartsWith("403") ? 403 : 401, error);
					return;
				}
				string payload = body.Length == 0 ? "" : Decrypt(request, sub, body);
				int ttl;
				int.TryParse(request.Headers["TTL"], out ttl);
				received.Add(new Received { subscription = path[1], ttl = ttl, payload = payload });
				Answer(context, 201, "");
			}
			else
			{
				Answer(context, 404, "not found");
			}
		}

		/// <summary>Null when the request carries a VAPID JWT signed by the subscription's key.</summary>
		static string CheckVapid(HttpListenerRequest request, Subscription sub)
		{
			string authorization = request.Headers["Authorization"] ?? "";
			string key = HeaderParam(request.Headers["Crypto-Key"], "p256ecdsa");
			if (!authorization.StartsWith("WebPush ") || key == null)
				return "401 no VAPID authorization";

			byte[] publicKey = Base64Url(key);
			if (!publicKey.SequenceEqual(sub.ServerKey))
				return "403 VAPID key is not the subscription's application server key";

			string[] parts = authorization.Substring(8).Trim().Split('.');
			if (parts.Length != 3)
				return "401 malformed JWT";
			using (var ecdsa = ECDsa.Create(new ECParameters
			{
				Curve = ECCurve.NamedCurves.nistP256,
				Q = new ECPoint { X = publicKey.Skip(1).Take(32).ToArray(), Y = publicKey.Skip(33).Take(32).ToArray() },
			}))
			{
				if (!ecdsa.VerifyData(Encoding.ASCII.GetBytes(parts[0] + "." + parts[1]), Base64Url(parts[2]), HashAlgorithmName.SHA256))
					return "401 JWT signature does not verify";
			}
			using (JsonDocument header = JsonDocument.Parse(Base64Url(parts[0])))
			{
				if (header.RootElement.GetProperty("alg").GetString() != "ES256")
					return "401 JWT alg is not ES256";
			}
			using (JsonDocument claims = JsonDocument.Parse(Base64Url(parts[1])))
			{
				// The origin, with or without its port (the sending library leaves the port out).
				string aud = claims.RootElement.GetProperty("aud").GetString();
				if (aud != origin && aud != "http://127.0.0.1")
					return "401 JWT audience is not this push service";
				if (claims.RootElement.GetProperty("exp").GetInt64() < DateTimeOffset.UtcNow.ToUnixTimeSeconds())
					return "401 JWT expired";
			}
			return null;
		}

		static string Decrypt(HttpListenerRequest request, Subscription sub, byte[] body)
		{
			byte[] uaPublic = PublicPoint(sub.Key);
			// aesgcm (draft-ietf-webpush-encryption-04): salt and sender key in headers, one record of
			// ciphertext and tag.
			byte[] salt = Base64Url(HeaderParam(request.Headers["Encryption"], "salt"));
			byte[] asPublic = Base64Url(HeaderParam(request.Headers["Crypto-Key"], "dh"));
			byte[] context = Encoding.ASCII.GetBytes("P-256\0").Concat(Length(uaPublic)).Concat(uaPublic).Concat(Length(asPublic)).Concat(asPublic).ToArray();
			byte[] cekInfo = Encoding.ASCII.GetBytes("Content-Encoding: aesgcm\0").Concat(context).ToArray();
			byte[] nonceInfo = Encoding.ASCII.GetBytes("Content-Encoding: nonce\0").Concat(context).ToArray();

			byte[] secret;
			using (var other = ECDiffieHellman.Create(new ECParameters
			{
				Curve = ECCurve.NamedCurves.nistP256,
				Q = new ECPoint { X = asPublic.Skip(1).Take(32).ToArray(), Y = asPublic.Skip(33).Take(32).ToArray() },
			}))
				secret = sub.Key.DeriveRawSecretAgreement(other.PublicKey);

			byte[] plain = null;
			// Some senders drop the leading zero bytes of the shared secret; try that form too.
			foreach (byte[] ecdh in new[] { secret, secret.SkipWhile(b => b == 0).ToArray() })
			{
				byte[] ikm = HKDF.DeriveKey(HashAlgorithmName.SHA256, ecdh, 32, sub.Auth, Encoding.ASCII.GetBytes("Content-Encoding: auth\0"));
				byte[] cek = HKDF.DeriveKey(HashAlgorithmName.SHA256, ikm, 16, salt, cekInfo);
				byte[] nonce = HKDF.DeriveKey(HashAlgorithmName.SHA256, ikm, 12, salt, nonceInfo);
				try
				{
					plain = new byte[body.Length - 16];
					using (var aes = new AesGcm(cek, 16))
						aes.Decrypt(nonce, body.Take(body.Length - 16).ToArray(), body.Skip(body.Length - 16).ToArray(), plain);
					break;
				}
				catch (CryptographicException)
				{
					plain = null;
				}
			}
			if (plain == null)
				return null;

			// Two bytes of padding length, the padding, then the data.
			int padding = (plain[0] << 8) | plain[1];
			return Encoding.UTF8.GetString(plain, 2 + padding, plain.Length - 2 - padding);
		}

		static string HeaderParam(string header, string name)
		{
			foreach (string part in (header ?? "").Split(';'))
			{
				string[] pair = part.Trim().Split(new[] { '=' }, 2);
				if (pair.Length == 2 && pair[0].Trim() == name)
					return pair[1].Trim().Trim('"');
			}
			return null;
		}

		static byte[] PublicPoint(ECDiffieHellman key)
		{
			ECParameters p = key.ExportParameters(false);
			return new byte[] { 4 }.Concat(p.Q.X).Concat(p.Q.Y).ToArray();
		}

		static byte[] Length(byte[] data)
		{
			return new[] { (byte)(data.Length >> 8), (byte)data.Length };
		}

		static string Base64Url(byte[] data)
		{
			return Convert.ToBase64String(data).TrimEnd('=').Replace('+', '-').Replace('/', '_');
		}

		static byte[] Base64Url(string text)
		{
			text = text.Replace('-', '+').Replace('_', '/');
			return Convert.FromBase64String(text.PadRight(text.Length + (4 - text.Length % 4) % 4, '='));
		}

		static void Answer(HttpListenerContext context, int status, string text)
		{
			byte[] data = Encoding.UTF8.GetBytes(text);
			context.Response.StatusCode = status;
			context.Response.ContentType = status == 200 && text.Length > 0 ? "application/json" : "text/plain";
			context.Response.OutputStream.Write(data, 0, data.Length);
			context.Response.Close();
		}
	}
}
