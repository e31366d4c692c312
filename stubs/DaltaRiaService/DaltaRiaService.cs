// Stand-in for the game's web service (bug reports, the server warning message), which cannot be had: a small HTTP service on
// 127.0.0.1, started by the start (player/), that keeps each report under <FTK_HOME>/DaltaRia/BugReports and answers as the game's client expects.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public static class DaltaRiaService
{
	static readonly object s_Lock = new object();
	static HttpListener s_Listener;
	static string s_Url;
	static int s_ReportCount;

	public static string Folder { get { return Path.Combine(UnityEngine.Application.persistentDataPath, "DaltaRia"); } }
	public static string ReportsFolder { get { return Path.Combine(Folder, "BugReports"); } }
	// The text the service hands out as the server warning, if the file exists.
	public static string WarningMessageFile { get { return Path.Combine(Folder, "server_warning.txt"); } }
	public static bool IsRunning { get { lock (s_Lock) return s_Listener != null; } }

	// Starts the service if it is not running and returns its base URL (ends with '/').
	public static string Start()
	{
		lock (s_Lock)
		{
			if (s_Listener != null) return s_Url;
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			string url = "http://127.0.0.1:" + port + "/";
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add(url);
			listener.Start();
			s_Listener = listener;
			s_Url = url;
			Thread t = new Thread(() => Serve(listener)) { IsBackground = true, Name = "DaltaRiaService" };
			t.Start();
			return s_Url;
		}
	}

	public static void Stop()
	{
		lock (s_Lock)
		{
			if (s_Listener == null) return;
			try { s_Listener.Close(); } catch (Exception) { }
			s_Listener = null;
			s_Url = null;
		}
	}

	static void Serve(HttpListener listener)
	{
		while (true)
		{
			HttpListenerContext ctx;
			try { ctx = listener.GetContext(); }
			catch (Exception) { return; }
			try { Handle(ctx); }
			catch (Exception e) { Answer(ctx, 500, new JObject { { "success", false }, { "message", e.Message } }); }
		}
	}

	static void Handle(HttpListenerContext ctx)
	{
		string path = ctx.Request.Url.AbsolutePath.TrimEnd('/');
		string method = ctx.Request.HttpMethod;
		if (path == "/v1/bugreport" && method == "POST")
		{
			string body;
			using (StreamReader r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = r.ReadToEnd();
			JObject report;
			try { report = JObject.Parse(body); }
			catch (JsonException e) { Answer(ctx, 400, new JObject { { "success", false }, { "message", "Invalid report: " + e.Message } }); return; }
			if (report.Value<string>("m_Description") == null || string.IsNullOrEmpty(report.Value<string>("m_Version")))
			{
				Answer(ctx, 400, new JObject { { "success", false }, { "message", "A report needs a description and the game's version" } });
				return;
			}
			string id = StoreReport(report);
			Answer(ctx, 200, new JObject { { "success", true }, { "id", id } });
		}
		else if (path == "/v1/servermessage" && method == "GET")
		{
			Answer(ctx, 200, new JObject { { "message", WarningFor(ctx.Request.QueryString["region"]) } });
		}
		else
		{
			Answer(ctx, 404, new JObject { { "success", false }, { "message", "No such endpoint: " + method + " " + path } });
		}
	}

	// Writes report.json and each attached file (base64 in m_Files) into a folder of its own; returns the report id.
	static string StoreReport(JObject report)
	{
		string id = DateTime.Now.ToString("yyyyMMdd-HHmmss") + "-" + Interlocked.Increment(ref s_ReportCount) + "-" + Guid.NewGuid().ToString("N").Substring(0, 8);
		string dir = Path.Combine(ReportsFolder, id);
		Directory.CreateDirectory(dir);
		JObject files = report["m_Files"] as JObject;
		if (files != null)
		{
			string filesDir = Path.Combine(dir, "files");
			Directory.CreateDirectory(filesDir);
			foreach (JProperty f in files.Properties())
			{
				byte[] data;
				try { data = Convert.FromBase64String((string)f.Value ?? string.Empty); }
				catch (FormatException) { continue; }
				File.WriteAllBytes(Path.Combine(filesDir, Path.GetFileName(f.Name)), data);
			}
			report.Remove("m_Files");
			report["m_FileNames"] = new JArray(files.Properties().Select(p => p.Name));
		}
		File.WriteAllText(Path.Combine(dir, "report.json"), report.ToString(Formatting.Indented));
		return id;
	}

	static string WarningFor(string region)
	{
		return File.Exists(WarningMessageFile) ? File.ReadAllText(WarningMessageFile).Trim() : string.Empty;
	}

	static void Answer(HttpListenerContext ctx, int status, JObject body)
	{
		byte[] data = Encoding.UTF8.GetBytes(body.ToString(Formatting.None));
		ctx.Response.StatusCode = status;
		ctx.Response.ContentType = "application/json";
		ctx.Response.ContentLength64 = data.Length;
		ctx.Response.OutputStream.Write(data, 0, data.Length);
		ctx.Response.OutputStream.Close();
	}
}
