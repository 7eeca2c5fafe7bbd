// Stand-in for the game's own server: an HttpListener on the loopback address of the settings that answers the
// actions the code sends from its state, server.json in the data folder (persistentDataPath), and logs each request.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Web;
using UnityEngine;

/// <summary>
/// server.json (every part optional):
/// { "clock_offset": seconds added to the real clock,
///   "rewards": [ { "id": 1, "udid": "...", "coins": 100, "lives": 2, "revert": 0 } ],   waiting grants
///   "configs": { "config.development.plist": "&lt;?xml ..." },                           served files
///   "scores": { "user id": best score },                                              also put into facebook.json
///   "reports": [ { "action": "install", field: value, ... } ] }                       reports received
/// </summary>
public static class GameServer
{
	static readonly object s_lock = new object();
	static HttpListener s_listener;
	static string s_url;

	static readonly string[] s_reports = { "install", "visit", "init", "lives_received", "lives_requested", "purchase" };

	public static bool Running { get { return s_listener != null; } }

	/// <summary>Test hook: when true, validate_iap accepts. Only a test's own call may set it; no game, host or stand-in code sets it.</summary>
	public static bool TestAcceptsIAP = false;

	/// <summary>Listens on url (ending in "/"); nothing happens when it already listens there.</summary>
	public static void Start(string url)
	{
		lock (s_lock)
		{
			if (s_listener != null && s_url == url) return;
			Stop();
			var listener = new HttpListener();
			listener.Prefixes.Add(url);
			try
			{
				listener.Start();
			}
			catch (HttpListenerException e)
			{
				Log("cannot listen on " + url + ": " + e.Message);
				return;
			}
			s_listener = listener;
			s_url = url;
			listener.BeginGetContext(OnContext, listener);
		}
	}

	public static void Stop()
	{
		lock (s_lock)
		{
			if (s_listener == null) return;
			s_listener.Close();
			s_listener = null;
		}
	}

	/// <summary>The state file of the data folder in use.</summary>
	public static string StatePath { get { return Path.Combine(Application.persistentDataPath, "server.json"); } }

	static void OnContext(IAsyncResult ar)
	{
		var listener = (HttpListener)ar.AsyncState;
		HttpListenerContext context;
		try
		{
			context = listener.EndGetContext(ar);
			listener.BeginGetContext(OnContext, listener);
		}
		catch (Exception)
		{
			return; // stopped
		}
		lock (s_lock)
			Answer(context);
	}

	static void Answer(HttpListenerContext context)
	{
		HttpListenerRequest request = context.Request;
		var fields = new Dictionary<string, string>();
		foreach (string key in request.QueryString.AllKeys.Where(k => k != null))
			fields[key] = request.QueryString[key];
		if (request.HasEntityBody)
		{
			string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
			var form = HttpUtility.ParseQueryString(body);
			foreach (string key in form.AllKeys.Where(k => k != null))
				fields[key] = form[key];
		}

		JsonObject state = Load();
		int status = 200;
		string reply;
		string file = request.Url.AbsolutePath.TrimStart('/');
		if (file.Length > 0)
		{
			string text = (string)state["configs"]?[file];
			if (text == null) status = 404;
			reply = text ?? "";
		}
		else
		{
			string action;
			fields.TryGetValue("action", out action);
			JsonObject answer = Act(action ?? "", fields, state);
			if (answer == null) status = 400;
			reply = (answer ?? new JsonObject { ["success"] = false }).ToJsonString();
			Save(state);
		}

		Log(request.HttpMethod + " " + request.Url.PathAndQuery + " -> " + status);
		byte[] bytes = Encoding.UTF8.GetBytes(reply);
		context.Response.StatusCode = status;
		context.Response.ContentLength64 = bytes.Length;
		context.Response.OutputStream.Write(bytes, 0, bytes.Length);
		context.Response.Close();
	}

	// the reply to an action, null for an unknown one
	static JsonObject Act(string action, Dictionary<string, string> fields, JsonObject state)
	{
		string udid;
		fields.TryGetValue("udid", out udid);
		switch (action)
		{
		case "get_time":
			DateTime now = DateTime.UtcNow.AddSeconds((double?)state["clock_offset"] ?? 0);
			return new JsonObject
			{
				["success"] = true,
				["timestamp"] = Math.Floor((now - DateTime.UnixEpoch).TotalSeconds),
				["action"] = now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)
			};
		case "check_currency2":
		{
			List<JsonNode> waiting = Rewards(state).Where(r => (string)r["udid"] == udid).ToList();
			JsonObject answer = Sum(waiting);
			answer["transaction_ids"] = new JsonArray(waiting.Select(r => (JsonNode)(int)r["id"]).ToArray());
			return answer;
		}
		case "accept_currency2":
		{
			string[] ids = (fields.GetValueOrDefault("transaction_ids") ?? "").Split(',');
			JsonArray rewards = Rewards(state);
			List<JsonNode> accepted = rewards.Where(r => (string)r["udid"] == udid && ids.Contains(((int)r["id"]).ToString(CultureInfo.InvariantCulture))).ToList();
			foreach (JsonNode r in accepted)
				rewards.Remove(r);
			return Sum(accepted);
		}
		case "post_score":
		{
			JsonObject scores = Part(state, "scores", () => new JsonObject());
			string id = fields.GetValueOrDefault("id") ?? "";
			int score = int.Parse(fields.GetValueOrDefault("score") ?? "0", CultureInfo.InvariantCulture);
			if (!scores.ContainsKey(id) || (int)scores[id] < score)
				scores[id] = score;
			PutOnFacebook(id, (int)scores[id]);
			return new JsonObject { ["success"] = true };
		}
		case "validate_iap":
			// billing is not paid for: every receipt is refused (unless a test's own call set TestAcceptsIAP)
			return new JsonObject { ["success"] = TestAcceptsIAP };
		}
		if (!s_reports.Contains(action))
			return null;
		var report = new JsonObject();
		foreach (var field in fields)
			report[field.Key] = field.Value;
		Part(state, "reports", () => new JsonArray()).Add(report);
		return new JsonObject { ["success"] = true };
	}

	// The server puts the best score on Facebook: into the user's entry of facebook.json's scores, where
	// there is a facebook.json (a user without an entry gets one).
	static void PutOnFacebook(string id, int best)
	{
		string path = Path.Combine(Application.persistentDataPath, "facebook.json");
		if (!File.Exists(path))
			return;
		var facebook = (JsonObject)JsonNode.Parse(File.ReadAllText(path));
		JsonArray scores = Part(facebook, "scores", () => new JsonArray());
		JsonObject entry = scores.OfType<JsonObject>().FirstOrDefault(s => s["user"]?["id"]?.ToString() == id);
		if (entry == null)
			scores.Add(entry = new JsonObject { ["user"] = facebook["user"]?["id"]?.ToString() == id ? facebook["user"].DeepClone() : new JsonObject { ["id"] = id } });
		entry["score"] = best;
		File.WriteAllText(path, facebook.ToJsonString(new System.Text.Json.JsonSerializerOptions { WriteIndented = true }));
	}

	static JsonObject Sum(List<JsonNode> rewards)
	{
		return new JsonObject
		{
			["success"] = true,
			["coins_delta"] = rewards.Sum(r => (int?)r["coins"] ?? 0),
			["lives_delta"] = rewards.Sum(r => (int?)r["lives"] ?? 0),
			["add_revert"] = rewards.Sum(r => (int?)r["revert"] ?? 0)
		};
	}

	static JsonArray Rewards(JsonObject state) { return Part(state, "rewards", () => new JsonArray()); }

	static T Part<T>(JsonObject state, string name, Func<T> create) where T : JsonNode
	{
		if (!(state[name] is T part))
			state[name] = part = create();
		return part;
	}

	static JsonObject Load()
	{
		string path = StatePath;
		return File.Exists(path) ? (JsonObject)JsonNode.Parse(File.ReadAllText(path)) : new JsonObject();
	}

	static void Save(JsonObject state)
	{
		File.WriteAllText(StatePath, state.ToJsonString(new System.Text.Json.JsonSerializerOptions { WriteIndented = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
	}

	static void Log(string text)
	{
		TextWriter output = EngineHost.Output;
		if (output != null) output.WriteLine("GameServer: " + text);
	}
}
