// Stand-in for the game's web portal (not rebuilt): the https pages its web views open (notices,
// help, terms, contact, questionnaires), each a blank page, reached through the proxy setting as a
// CONNECT tunnel to port 443. The stand-in ends that TLS with a certificate for the host asked,
// issued by an authority of its own, which UseAsProxy has the process trust: SSL_CERT_FILE, which
// the TLS library reads from the process's native environment (hence setenv), before the first
// https request.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Security;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

public partial class GameServer
{
	/// <summary>The portal's pages (the web views' paths, G.WebViewPath); any other answers 404.</summary>
	static readonly string[] s_portalPages = { "news", "help", "serviceagreement", "legalissue", "contact-form", "entry-enquete", "arena" };

	X509Certificate2 m_authority;
	string m_authorityFile;
	readonly Dictionary<string, X509Certificate2> m_hostCertificates = new Dictionary<string, X509Certificate2>();

	[DllImport("libc")]
	static extern int setenv(string name, string value, int overwrite);

	/// <summary>Makes the authority (once) and has the process trust it.</summary>
	void TrustAuthority()
	{
		if (m_authority == null)
		{
			using (ECDsa key = ECDsa.Create(ECCurve.NamedCurves.nistP256))
			{
				var request = new CertificateRequest("CN=Game server stand-in", key, HashAlgorithmName.SHA256);
				request.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
				m_authority = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1));
			}
			m_authorityFile = Path.Combine(Path.GetTempPath(), "gameserver-" + Port + ".pem");
			File.WriteAllText(m_authorityFile, m_authority.ExportCertificatePem());
		}
		setenv("SSL_CERT_FILE", m_authorityFile, 1);
	}

	/// <summary>The tunnel to host:port as TLS, with a certificate for the host from the authority.</summary>
	Stream OpenTls(Stream stream, string host)
	{
		host = host.Substring(0, host.LastIndexOf(':'));
		X509Certificate2 certificate;
		lock (m_hostCertificates)
		{
			if (!m_hostCertificates.TryGetValue(host, out certificate))
			{
				using (ECDsa key = ECDsa.Create(ECCurve.NamedCurves.nistP256))
				{
					var request = new CertificateRequest("CN=" + host, key, HashAlgorithmName.SHA256);
					var names = new SubjectAlternativeNameBuilder();
					names.AddDnsName(host);
					request.CertificateExtensions.Add(names.Build());
					using (X509Certificate2 issued = request.Create(m_authority, m_authority.NotBefore, m_authority.NotAfter, RandomNumberGenerator.GetBytes(8)))
						certificate = m_hostCertificates[host] = issued.CopyWithPrivateKey(key);
				}
			}
		}
		var tls = new SslStream(stream);
		tls.AuthenticateAsServer(certificate);
		return tls;
	}

	/// <summary>A portal page: a blank page for each of the portal's paths, else 404.</summary>
	void ServePage(Stream stream, Request request)
	{
		bool found = Array.IndexOf(s_portalPages, request.Url) >= 0;
		Respond(stream, request, found ? "200 OK" : "404 Not Found", "text/html", Encoding.UTF8.GetBytes("<!DOCTYPE html><html><body></body></html>"));
	}
}
