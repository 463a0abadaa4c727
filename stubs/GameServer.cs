// Stand-in for the game server, which can't be had: a small HTTP server on loopback with the
// same exchange as DataCtrl.POSTAsync (form fields "i" and "d": the IV and the AES-encrypted JSON
// of the arguments; the reply carries return_cd and, encrypted the same way, the whole answer).
// Each endpoint that is handled computes its answer from what it is sent and what it stored; the
// users are kept in a JSON file in the GAME_SERVER_DATA folder (default: the temp folder), the
// master tables and the tables each read endpoint answers with ("Reads") come from
// GameServer.data.json beside the program; a user's T* table starts from the master rows of that
// name. An endpoint not handled here answers return_cd 1, which the callers treat as an error.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using BR.MiniJSON;
using BR.Security;

public static class GameServer
{
	/// <summary>The key DataCtrl encrypts with.</summary>
	const string Key = "REPLACE_WITH_32_CHAR_SECRET_KEY!";
	static HttpListener s_Listener;
	static Dictionary<string, object> s_Master;
	static Dictionary<string, object> s_State;
	static readonly object s_Lock = new object();
	/// <summary>When set, every reply carries this return_cd (900/901: the server refuses the app).</summary>
	public static int? forceReturnCd;

	static readonly Dictionary<string, Func<Dictionary<string, object>, Dictionary<string, object>>> s_Handlers = new Dictionary<string, Func<Dictionary<string, object>, Dictionary<string, object>>>
	{
		{ "ss/gul", a => ok("MBaseUrlListVEntity", master("MBaseUrlListVEntity")) },
		{ "ss/chk", a => ok() },
		{ "ss/gst", a => ok("SvCurrentTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")) },
		{ "log/sl", a => ok() },
		{ "ss/guwc", a => ok("Url", ((Dictionary<string, object>)((List<object>)master("MBaseUrlListVEntity"))[0])["web_path"] + a["url_key"].ToString()) },
		{ "u/scu", createUser },
		{ "u/gui", a => userReply(user(a)) },
		{ "u/sl", login },
		{ "u/sun", a => setUser(a, "user_name") },
		{ "u/suc", a => setUser(a, "comment") },
		{ "u/suav", a => setUser(a, "avatar_cd") },
		{ "ms/smsi", issueSwitch },
		{ "ms/scms", a => userReply(user(a)) },
		{ "ms/sms", switchUser },
		{ "it/guinl", a => ingredients(a, 0) },
		{ "it/ssi", sellIngredient },
		{ "it/salb", expandItemBox },
	};

	/// <summary>Starts listening on a free loopback port and returns the base address for GAME_SERVER.</summary>
	public static string start()
	{
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		string baseUrl = "http://127.0.0.1:" + port + "/";
		s_Master = (Dictionary<string, object>)Json.Deserialize(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "GameServer.data.json")));
		s_State = File.Exists(stateFile) ? (Dictionary<string, object>)Json.Deserialize(File.ReadAllText(stateFile)) : new Dictionary<string, object> { { "users", new List<object>() } };
		s_Listener = new HttpListener();
		s_Listener.Prefixes.Add(baseUrl);
		s_Listener.Start();
		new Thread(serve) { IsBackground = true }.Start();
		return baseUrl.TrimEnd('/');
	}

	public static void stop()
	{
		if (s_Listener != null) s_Listener.Close();
		s_Listener = null;
	}

	static string stateFile
	{
		get
		{
			string dir = Environment.GetEnvironmentVariable("GAME_SERVER_DATA");
			if (string.IsNullOrEmpty(dir)) dir = Path.GetTempPath();
			Directory.CreateDirectory(dir);
			return Path.Combine(dir, "game-server.json");
		}
	}

	static void serve()
	{
		while (s_Listener != null && s_Listener.IsListening)
		{
			HttpListenerContext context;
			try { context = s_Listener.GetContext(); }
			catch (Exception) { return; }
			string body = new StreamReader(context.Request.InputStream).ReadToEnd();
			var form = body.Split('&').Select(p => p.Split('=')).Where(p => p.Length == 2).ToDictionary(p => WebUtility.UrlDecode(p[0]), p => WebUtility.UrlDecode(p[1]));
			string endpoint = context.Request.Url.AbsolutePath.Substring(context.Request.Url.AbsolutePath.IndexOf("/api/") + 5);
			string reply = answer(endpoint, form);
			byte[] bytes = Encoding.UTF8.GetBytes(reply);
			context.Response.ContentType = "application/json";
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}
	}

	/// <summary>Decrypts the arguments, runs the endpoint's handler and encrypts its answer.</summary>
	public static string answer(string iEndpoint, Dictionary<string, string> iForm)
	{
		Dictionary<string, object> result;
		lock (s_Lock)
		{
			var args = iForm.ContainsKey("d") ? (Dictionary<string, object>)Json.Deserialize(AESCryptWeb.DecryptRJ256(Key, iForm["i"], iForm["d"])) : new Dictionary<string, object>();
			Func<Dictionary<string, object>, Dictionary<string, object>> handler;
			object tables;
			if (s_Handlers.TryGetValue(iEndpoint, out handler)) result = handler(args);
			else if (((Dictionary<string, object>)s_Master["Reads"]).TryGetValue(iEndpoint, out tables)) result = read(args, (List<object>)tables);
			else result = new Dictionary<string, object> { { "return_cd", 1 }, { "message", "not handled: " + iEndpoint } };
			if (forceReturnCd.HasValue) result["return_cd"] = forceReturnCd.Value;
			File.WriteAllText(stateFile, Json.Serialize(s_State));
		}
		string iv = AESCryptWeb.generateIV(32);
		return Json.Serialize(new Dictionary<string, object> { { "return_cd", result["return_cd"] }, { "i", iv }, { "d", AESCryptWeb.EncryptRJ256(Key, iv, Json.Serialize(result)) } });
	}

	static Dictionary<string, object> ok(params object[] iPairs)
	{
		var r = new Dictionary<string, object> { { "return_cd", 0 } };
		for (int i = 0; i + 1 < iPairs.Length; i += 2) r[(string)iPairs[i]] = iPairs[i + 1];
		return r;
	}

	static object master(string iTable)
	{
		object rows;
		return s_Master.TryGetValue(iTable, out rows) ? rows : new List<object>();
	}

	static List<object> users { get { return (List<object>)s_State["users"]; } }

	/// <summary>The user's own rows of a T* table (kept per user id), or the master rows of an M* table.</summary>
	static List<object> table(Dictionary<string, object> iArgs, string iTable)
	{
		if (!iTable.StartsWith("T")) return (List<object>)master(iTable);
		if (!s_State.ContainsKey("tables")) s_State["tables"] = new Dictionary<string, object>();
		var all = (Dictionary<string, object>)s_State["tables"];
		string key = (iArgs.ContainsKey("user_id") ? iArgs["user_id"].ToString() : "0") + "/" + iTable;
		if (!all.ContainsKey(key)) all[key] = new List<object>(((List<object>)master(iTable)).Select(r => new Dictionary<string, object>((Dictionary<string, object>)r)));
		return (List<object>)all[key];
	}

	/// <summary>A read endpoint (the data file's Reads): each of its tables under its entity name, master rows
	/// narrowed to those matching the arguments sent (a map_type sent keeps the maps of that type); the user
	/// and the server time come with it.</summary>
	static Dictionary<string, object> read(Dictionary<string, object> iArgs, List<object> iTables)
	{
		var r = ok("SvCurrentTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
		var u = user(iArgs);
		if (u != null) r["TUserVEntity"] = u;
		foreach (string t in iTables)
		{
			var rows = table(iArgs, t);
			if (!t.StartsWith("T")) rows = rows.Cast<Dictionary<string, object>>().Where(row => iArgs.All(a => a.Key == "user_id" || a.Key == "lang" || !row.ContainsKey(a.Key) || row[a.Key].ToString() == a.Value.ToString())).Cast<object>().ToList();
			r[t] = rows;
		}
		return r;
	}

	static Dictionary<string, object> user(Dictionary<string, object> iArgs)
	{
		object id;
		if (!iArgs.TryGetValue("user_id", out id)) return null;
		return users.Cast<Dictionary<string, object>>().FirstOrDefault(u => u["user_id"].ToString() == id.ToString());
	}

	static Dictionary<string, object> userReply(Dictionary<string, object> iUser)
	{
		return iUser == null ? new Dictionary<string, object> { { "return_cd", 1 } } : ok("TUserVEntity", iUser);
	}

	/// <summary>A new user from the master's new-user row, with the next id and a new inquiry id.</summary>
	static Dictionary<string, object> createUser(Dictionary<string, object> iArgs)
	{
		var row = new Dictionary<string, object>((Dictionary<string, object>)master("NewUser"));
		int id = users.Count == 0 ? 1 : users.Cast<Dictionary<string, object>>().Max(u => Convert.ToInt32(u["user_id"])) + 1;
		row["user_id"] = id;
		row["inquiry_id"] = Guid.NewGuid().ToString("N").Substring(0, 10).ToUpperInvariant();
		row["user_name"] = "";
		users.Add(row);
		return userReply(row);
	}

	/// <summary>The user whose inquiry id is sent, with the ads table.</summary>
	static Dictionary<string, object> login(Dictionary<string, object> iArgs)
	{
		var u = users.Cast<Dictionary<string, object>>().FirstOrDefault(x => x["inquiry_id"].ToString() == iArgs["inquiry_id"].ToString());
		if (u == null) return new Dictionary<string, object> { { "return_cd", 1 } };
		var r = userReply(u);
		r["MAdsVEntity"] = master("MAdsVEntity");
		return r;
	}

	static readonly Random s_Random = new Random();

	/// <summary>Gives the user a transfer ID and password, if it has none yet.</summary>
	static Dictionary<string, object> issueSwitch(Dictionary<string, object> iArgs)
	{
		var u = user(iArgs);
		if (u == null) return userReply(null);
		if (string.IsNullOrEmpty(u["mobile_switch_id"].ToString()))
		{
			u["mobile_switch_id"] = s_Random.Next(10000000, 99999999).ToString() + u["user_id"];
			u["mobile_switch_pass"] = s_Random.Next(1000, 9999).ToString();
			u["mobile_switch_at"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
		}
		return userReply(u);
	}

	/// <summary>The user whose transfer ID and password are sent; a wrong pair is refused.</summary>
	static Dictionary<string, object> switchUser(Dictionary<string, object> iArgs)
	{
		var u = users.Cast<Dictionary<string, object>>().FirstOrDefault(x => x["mobile_switch_id"].ToString() != "" && x["mobile_switch_id"].ToString() == iArgs["mobile_switch_id"].ToString() && x["mobile_switch_pass"].ToString() == iArgs["mobile_switch_pass"].ToString());
		var r = userReply(u);
		r["recovery_ap_remaining_time"] = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
		return r;
	}

	/// <summary>Changes one of the user's values; an empty name or comment is refused.</summary>
	static Dictionary<string, object> setUser(Dictionary<string, object> iArgs, string iKey)
	{
		var u = user(iArgs);
		if (u == null || !iArgs.ContainsKey(iKey) || string.IsNullOrWhiteSpace(iArgs[iKey].ToString())) return new Dictionary<string, object> { { "return_cd", 1 } };
		u[iKey] = iArgs[iKey];
		return userReply(u);
	}

	/// <summary>The item box rule of the data file: coin per ingredient sold, slots per expansion, its price, the top limit.</summary>
	static int box(string iKey) { return Convert.ToInt32(((Dictionary<string, object>)master("ItemBox"))[iKey]); }

	/// <summary>The user's ingredients (their sum kept as the user's ingredient_num) with the sell rate, the expansions left to the top limit and their price.</summary>
	static Dictionary<string, object> ingredients(Dictionary<string, object> iArgs, int iReturnCd)
	{
		var u = user(iArgs);
		var rows = table(iArgs, "TUserIngredientsVEntity");
		foreach (Dictionary<string, object> row in rows) row["user_id"] = iArgs["user_id"];
		if (u != null) u["ingredient_num"] = rows.Cast<Dictionary<string, object>>().Sum(x => Convert.ToInt32(x["ingredient_num"]));
		var r = iReturnCd == 0 && u != null ? userReply(u) : new Dictionary<string, object> { { "return_cd", u == null ? 1 : iReturnCd } };
		r["TUserIngredientsVEntity"] = rows;
		r["IngredientsToCoin"] = box("ingredients_to_coin");
		r["ExtBoxUpNum"] = u == null ? 0 : Math.Max(0, (box("limit_max") - Convert.ToInt32(u["item_box_limit_num"])) / box("expand_num"));
		r["ExtBoxMoney"] = box("expand_money");
		return r;
	}

	/// <summary>Sells sell_num of the ingredient_cd held (1 to the number held): the row goes down (away at 0), the coin up.</summary>
	static Dictionary<string, object> sellIngredient(Dictionary<string, object> iArgs)
	{
		var u = user(iArgs);
		var rows = table(iArgs, "TUserIngredientsVEntity");
		var row = rows.Cast<Dictionary<string, object>>().FirstOrDefault(x => x["ingredient_cd"].ToString() == (iArgs.ContainsKey("ingredient_cd") ? iArgs["ingredient_cd"].ToString() : ""));
		int num = iArgs.ContainsKey("sell_num") ? Convert.ToInt32(iArgs["sell_num"]) : 0;
		if (u == null || row == null || num < 1 || num > Convert.ToInt32(row["ingredient_num"])) return ingredients(iArgs, 1);
		row["ingredient_num"] = Convert.ToInt32(row["ingredient_num"]) - num;
		if (Convert.ToInt32(row["ingredient_num"]) == 0) rows.Remove(row);
		u["coin"] = Convert.ToInt32(u["coin"]) + num * box("ingredients_to_coin");
		return ingredients(iArgs, 0);
	}

	/// <summary>Raises item_box_limit_num by one expansion for its price (free gold spent first); 1: too little gold, 2: at the top limit.</summary>
	static Dictionary<string, object> expandItemBox(Dictionary<string, object> iArgs)
	{
		var u = user(iArgs);
		if (u == null) return ingredients(iArgs, 1);
		int price = box("expand_money"), free = Convert.ToInt32(u["money_free"]), paid = Convert.ToInt32(u["money"]);
		if (Convert.ToInt32(u["item_box_limit_num"]) + box("expand_num") > box("limit_max")) return ingredients(iArgs, 2);
		if (free + paid < price) return ingredients(iArgs, 1);
		u["money_free"] = Math.Max(0, free - price);
		u["money"] = paid - Math.Max(0, price - free);
		u["item_box_limit_num"] = Convert.ToInt32(u["item_box_limit_num"]) + box("expand_num");
		return ingredients(iArgs, 0);
	}
}
