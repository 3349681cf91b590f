/*
 * Makes the mail server's TLS file: a new 2048-bit RSA key pair and a self-signed certificate
 * whose issuer and subject are both CN=host name, written together into one PEM file. The install
 * folder comes from a registry key's default value. An existing file is kept unless force is
 * given.
 */
using System;
using System.IO;
using Microsoft.Win32;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;

namespace etctools
{
	/// <summary>
	/// Makes the PEM file the mail server's TLS uses, cert\server.pem in the install folder (beside
	/// auxsetup's cert\dh1024.pem): a new 2048-bit RSA private key and a self-signed certificate for
	/// the server's host name, valid for ten years.
	/// </summary>
	class MakePem
	{
		public void Make(bool force, string hostName)
		{
			if (hostName == "")
			{
				Console.WriteLine("Error: give the server's host name.");
				return;
			}

			// When the key or its default value is missing, appPath stays "" and Path.Combine
			// yields the relative cert\server.pem under the current directory.
			string appPath = "";
			using (RegistryKey baseKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Tab\\MailCarrier Enterprise\\7", false))
			{
				if (baseKey != null)
					appPath = baseKey.GetValue("") as string ?? "";
			}
			string pemFile = Path.Combine(Path.Combine(appPath, "cert"), "server.pem");
			if (File.Exists(pemFile) && !force)
			{
				Console.WriteLine("Error: {0} exists; give -force to make it anew.", pemFile);
				return;
			}

			Console.Write("Making {0} for {1}...", pemFile, hostName);
			SecureRandom random = new SecureRandom();
			RsaKeyPairGenerator keyGen = new RsaKeyPairGenerator();
			keyGen.Init(new KeyGenerationParameters(random, 2048));
			AsymmetricCipherKeyPair keys = keyGen.GenerateKeyPair();

			X509Name name = new X509Name("CN=" + hostName);
			X509V3CertificateGenerator certGen = new X509V3CertificateGenerator();
			// A random 120-bit probable prime gives a positive serial number that differs from one
			// run to the next.
			certGen.SetSerialNumber(BigInteger.ProbablePrime(120, random));
			certGen.SetIssuerDN(name);
			certGen.SetSubjectDN(name);
			// Starting validity a day back lets clients whose clocks run behind accept the
			// certificate at once.
			certGen.SetNotBefore(DateTime.UtcNow.AddDays(-1));
			certGen.SetNotAfter(DateTime.UtcNow.AddYears(10));
			certGen.SetPublicKey(keys.Public);
			certGen.AddExtension(X509Extensions.SubjectAlternativeName, false, new GeneralNames(new GeneralName(GeneralName.DnsName, hostName)));
			X509Certificate cert = certGen.Generate(new Asn1SignatureFactory("SHA256WITHRSA", keys.Private, random));

			try
			{
				Directory.CreateDirectory(Path.GetDirectoryName(pemFile));
				// Overwrites any existing file. An error creating the folder or writing the file
				// prints its message and returns without OK.
				using (StreamWriter writer = new StreamWriter(pemFile, false))
				{
					PemWriter pem = new PemWriter(writer);
					pem.WriteObject(keys.Private);
					pem.WriteObject(cert);
				}
			}
			catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
			{
				Console.WriteLine("Error: {0}", e.Message);
				return;
			}
			Console.WriteLine("OK");
		}
	}
}
