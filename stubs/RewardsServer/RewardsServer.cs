// Stand-in for the game's QR rewards server: an HTTP server on 127.0.0.1 that gives each known code's rewards once per device.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;

/// <summary>
/// Answers GET ?udid=..&amp;qr=..&amp;appversion=.. with the JSON the game's QrReturn reads: the code's counts
/// and "answer": true the first time a device sends a known code, "answer": false for a spent or
/// unknown one. The codes and their rewards come from codes.json beside this file; the spent
/// device/code pairs are kept a line each in the spent file, so they outlive the run.
/// </summary>
public sealed class RewardsServer : IDisposable {
	readonly HttpListener _listener = new HttpListener();
	readonly Dictionary<string, Dictionary<string, int>> _codes;
	readonly HashSet<string> _spent = new HashSet<string>();
	readonly string _spentFile;
	public string Url { get; }

	public RewardsServer(string codesFile, string spentFile) {
		_codes = JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, int>>>(File.ReadAllText(codesFile));
		_spentFile = spentFile;
		if(File.Exists(spentFile)) _spent.UnionWith(File.ReadAllLines(spentFile));
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		Url = "http://127.0.0.1:" + port + "/";
		_listener.Prefixes.Add(Url);
		_listener.Start();
		new Thread(Serve) { IsBackground = true, Name = "RewardsServer" }.Start();
	}

	void Serve() {
		while(_listener.IsListening) {
			HttpListenerContext context;
			try { context = _listener.GetContext(); } catch(Exception) { return; }
			byte[] body = Encoding.UTF8.GetBytes(Answer(context.Request.QueryString["udid"] ?? "", context.Request.QueryString["qr"] ?? ""));
			context.Response.ContentType = "application/json";
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}
	}

	string Answer(string udid, string code) {
		var reply = new Dictionary<string, object> { ["answer"] = false };
		lock(_spent) {
			string pair = udid + "\t" + code;
			if(_codes.TryGetValue(code, out Dictionary<string, int> rewards) && _spent.Add(pair)) {
				File.AppendAllText(_spentFile, pair + "\n");
				reply["answer"] = true;
				foreach(var reward in rewards) reply[reward.Key] = reward.Value;
			}
		}
		return JsonSerializer.Serialize(reply);
	}

	public void Dispose() { _listener.Close(); }
}
