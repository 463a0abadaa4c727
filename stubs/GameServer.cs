// Stand-in for the game server, which can't be had: a small HTTP server on loopback that answers
// every endpoint the *DataCtrl classes in src/ call under AppCtrl.apiPath. Requests come as the
// form fields "i" (IV) and "d" (the JSON arguments, encrypted with AESCryptWeb and the client's
// key); replies are {"return_cd", "i", "d"} with the whole reply JSON encrypted in "d". Answers
// are computed from what is sent and what is stored; master tables come from
// GameServer.data.json beside the program. State is kept in memory and written to
// state.json in the GAME_SERVER_DATA directory (default: <temp>/game-server), so a restart keeps
// users. Written from the callers in src/, only the endpoints and fields they use.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using BR.MiniJSON;
using BR.Security;
using Row = System.Collections.Generic.Dictionary<string, object>;

public static class GameServer
{
	const string Key = "REPLACE_WITH_32_CHAR_SECRET_KEY!";
	const string TimeFormat = "yyyy-MM-dd HH:mm:ss";
	/// <summary>When set, every request is answered with only this return_cd (900/901: maintenance).</summary>
	public static int? forceReturnCd;
	public static string baseUrl { get; private set; }
	public static string stateFile { get; private set; }
	/// <summary>Added to the server's clock (tests move its day with it).</summary>
	public static TimeSpan clockShift;
	static DateTime now() { return DateTime.Now + clockShift; }

	static HttpListener s_Listener;
	static Thread s_Thread;
	static readonly object s_Lock = new object();
	static Row s_State, s_Master;
	delegate Row Handler(Req r);
	static Dictionary<string, Handler> s_Handlers;

	// ===================================================================================
	// Start, stop, HTTP.
	// ===================================================================================
	/// <summary>Starts listening on 127.0.0.1 (a free port when 0) and returns the base URL.</summary>
	public static string start(int port = 0)
	{
		lock (s_Lock)
		{
			if (s_Listener != null) return baseUrl;
			loadMaster();
			loadState();
			if (port == 0) { var t = new TcpListener(IPAddress.Loopback, 0); t.Start(); port = ((IPEndPoint)t.LocalEndpoint).Port; t.Stop(); }
			baseUrl = "http://127.0.0.1:" + port;
			s_Listener = new HttpListener();
			s_Listener.Prefixes.Add(baseUrl + "/");
			s_Listener.Start();
			var listener = s_Listener;
			s_Thread = new Thread(() => loop(listener)) { IsBackground = true, Name = "GameServer" };
			s_Thread.Start();
			return baseUrl;
		}
	}

	public static void stop()
	{
		HttpListener l;
		lock (s_Lock) { l = s_Listener; s_Listener = null; }
		if (l == null) return;
		try { l.Stop(); l.Close(); } catch (Exception) { }
		s_Thread?.Join(2000);
		s_Thread = null;
	}

	static void loop(HttpListener iListener)
	{
		while (iListener.IsListening)
		{
			HttpListenerContext c;
			try { c = iListener.GetContext(); } catch (Exception) { return; }
			ThreadPool.QueueUserWorkItem(_ => serve(c));
		}
	}

	static void serve(HttpListenerContext c)
	{
		int status = 200;
		string body;
		try
		{
			string path = c.Request.Url.AbsolutePath;
			int at = path.IndexOf("/api/", StringComparison.Ordinal);
			if (at < 0) { status = 404; body = "not found"; }
			else
			{
				string text = new StreamReader(c.Request.InputStream, Encoding.UTF8).ReadToEnd();
				body = answer(path.Substring(at + 5).Trim('/'), parseForm(text));
			}
		}
		catch (Exception e) { status = 500; body = e.Message; }
		try
		{
			byte[] b = Encoding.UTF8.GetBytes(body);
			c.Response.StatusCode = status;
			c.Response.ContentType = status == 200 ? "application/json" : "text/plain";
			c.Response.ContentLength64 = b.Length;
			c.Response.OutputStream.Write(b, 0, b.Length);
			c.Response.Close();
		}
		catch (Exception) { }
	}

	static Dictionary<string, string> parseForm(string iText)
	{
		var d = new Dictionary<string, string>();
		foreach (string pair in iText.Split('&', StringSplitOptions.RemoveEmptyEntries))
		{
			int eq = pair.IndexOf('=');
			string k = eq < 0 ? pair : pair.Substring(0, eq), v = eq < 0 ? "" : pair.Substring(eq + 1);
			d[WebUtility.UrlDecode(k)] = WebUtility.UrlDecode(v);
		}
		return d;
	}

	/// <summary>Decrypts the request, runs the endpoint's handler and encrypts its reply.</summary>
	public static string answer(string iEndpoint, Dictionary<string, string> iForm)
	{
		Row args = new Row();
		if (iForm.TryGetValue("i", out string iv) && iForm.TryGetValue("d", out string d))
			args = Json.Deserialize(AESCryptWeb.DecryptRJ256(Key, iv, d)) as Row ?? new Row();
		Row reply;
		lock (s_Lock)
		{
			if (s_Master == null) loadMaster();
			if (s_State == null) loadState();
			if (forceReturnCd.HasValue) reply = new Row { { "return_cd", forceReturnCd.Value } };
			else if (!handlers().TryGetValue(iEndpoint, out Handler h)) reply = new Row { { "return_cd", 404 } };
			else
			{
				var r = new Req(args);
				reply = h(r) ?? new Row();
				if (!reply.ContainsKey("return_cd")) reply["return_cd"] = 0;
				saveState();
			}
		}
		string newIv = AESCryptWeb.generateIV(32);
		return Json.Serialize(new Row { { "return_cd", reply["return_cd"] }, { "i", newIv }, { "d", AESCryptWeb.EncryptRJ256(Key, newIv, Json.Serialize(reply)) } });
	}

	// ===================================================================================
	// State and master data.
	// ===================================================================================
	static void loadMaster()
	{
		string f = Path.Combine(AppContext.BaseDirectory, "GameServer.data.json");
		s_Master = File.Exists(f) ? Json.Deserialize(File.ReadAllText(f)) as Row : null;
		if (s_Master == null) throw new InvalidOperationException("GameServer: master data not found or not JSON: " + f);
	}

	static void loadState()
	{
		string dir = Environment.GetEnvironmentVariable("GAME_SERVER_DATA");
		if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Path.GetTempPath(), "game-server");
		Directory.CreateDirectory(dir);
		stateFile = Path.Combine(dir, "state.json");
		s_State = File.Exists(stateFile) ? Json.Deserialize(File.ReadAllText(stateFile)) as Row : null;
		if (s_State == null) s_State = new Row { { "next_user_id", 1 }, { "users", new Row() } };
	}

	static void saveState()
	{
		string tmp = stateFile + ".tmp";
		File.WriteAllText(tmp, Json.Serialize(s_State));
		File.Move(tmp, stateFile, true);
	}

	static List<Row> rows(string iTable) { return s_Master.TryGetValue(iTable, out object o) && o is List<object> l ? l.OfType<Row>().ToList() : new List<Row>(); }
	static Row cfg { get { return (Row)s_Master["config"]; } }
	static int cfgN(string k) { return N(cfg, k); }
	static Row byKey(string iTable, string iKey, object iValue) { return rows(iTable).FirstOrDefault(x => S(x, iKey) == Convert.ToString(iValue, CultureInfo.InvariantCulture)); }

	// Small accessors over JSON trees (numbers read back as long, so everything goes through Convert).
	static int N(Row o, string k) { return o != null && o.TryGetValue(k, out object v) && v != null && !(v is string s && s == "") ? Convert.ToInt32(v, CultureInfo.InvariantCulture) : 0; }
	static string S(Row o, string k) { return o != null && o.TryGetValue(k, out object v) && v != null ? Convert.ToString(v, CultureInfo.InvariantCulture) : ""; }
	static Row D(Row o, string k) { if (!(o.TryGetValue(k, out object v) && v is Row r)) o[k] = r = new Row(); return r; }
	static List<object> L(Row o, string k) { if (!(o.TryGetValue(k, out object v) && v is List<object> l)) o[k] = l = new List<object>(); return l; }
	static void add(Row o, string k, int n) { o[k] = N(o, k) + n; }
	static Row copy(Row o, params string[] drop) { var r = new Row(o); foreach (string k in drop) r.Remove(k); return r; }
	static string stamp(DateTime t) { return t.ToString(TimeFormat, CultureInfo.InvariantCulture); }
	static DateTime time(string s) { return DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime t) ? t : DateTime.MinValue; }
	static string today { get { return now().ToString("yyyy-MM-dd"); } }
	static Row users { get { return D(s_State, "users"); } }
	static Row userRec(int iId) { return users.TryGetValue(iId.ToString(), out object o) ? o as Row : null; }
	static Row ok(params object[] kv) { var r = new Row { { "return_cd", 0 } }; for (int i = 0; i + 1 < kv.Length; i += 2) r[(string)kv[i]] = kv[i + 1]; return r; }
	static Row fail(int iCd) { return new Row { { "return_cd", iCd } }; }

	/// <summary>One request: its arguments and the sender's stored record (null when unknown).</summary>
	class Req
	{
		public readonly Row args;
		public readonly Row rec;
		public Req(Row iArgs)
		{
			args = iArgs;
			int.TryParse(S(args, "user_id"), out int id);
			rec = userRec(id);
		}
		public string s(string k) { return S(args, k); }
		public int n(string k) { int.TryParse(S(args, k), out int v); return v; }
		public Row u { get { return D(rec, "u"); } }
	}

	// ===================================================================================
	// Endpoints.
	// ===================================================================================
	static Dictionary<string, Handler> handlers()
	{
		if (s_Handlers != null) return s_Handlers;
		var h = new Dictionary<string, Handler>
		{
			// System.
			["ss/gul"] = r => ok("MBaseUrlListVEntity", new Row { { "api_path", "http://dev.example/api/" }, { "asset_path", "http://dev.example/assets/" }, { "web_path", "http://dev.example/web/" }, { "event_banner_path", "http://dev.example/eventbanners/" } }),
			["ss/chk"] = r => ok(),
			["ss/gcb"] = r => S(cfg, "cooperation_banner_url") == "" ? fail(1) : ok("cooperation_banner_url", S(cfg, "cooperation_banner_url"), "android_link", S(cfg, "android_link")),
			["ss/gst"] = r => ok("SvCurrentTime", stamp(now())),
			["ss/gspt"] = r => { Row c = D(cfg, "contact"); return ok("title", S(c, "title"), "message", S(c, "message"), "url", S(c, "url")); },
			["ss/guwc"] = r => { string u = S(D(cfg, "web_urls"), r.s("url_key")); return u == "" ? fail(1) : ok("Url", u); },
			["log/sl"] = r => ok(),
			["t/gst"] = r => ok("MInvitationVEntity", rows("MInvitationVEntity")),
			["i/gil"] = r => ok("MInfomationVEntity", infos(r)),
			["i/sui"] = r => { if (r.rec == null) return fail(9); var read = L(r.rec, "info_read"); if (!read.Any(x => Convert.ToInt32(x) == r.n("info_id"))) read.Add(r.n("info_id")); return ok("MInfomationVEntity", infos(r)); },
			["it/gil"] = r => ok("MItemVEntity", rows("MItemVEntity")),
			["it/gipl"] = r => ok("MItemPointVEntity", rows("MItemPointVEntity")),
			["it/gibl"] = r => ok("MItemBoostVEntity", rows("MItemBoostVEntity")),
			["st/gml"] = r => ok("MMapVEntity", rows("MMapVEntity").Where(m => S(m, "map_type") == (r.s("map_type") == "" ? "0" : r.s("map_type"))).ToList()),
			["st/geml"] = r => ok("MStageVEntity", stages(true)),
			["ai/sai"] = adsIncentive,
			// Users.
			["u/scu"] = createUser,
			["u/sl"] = login,
			["u/gui"] = r => { Row rec = userRec(r.n("user_id")); return rec == null ? ok("TUserVEntity", null) : ok("TUserVEntity", userOut(rec)); },
			["u/sun"] = r => setUserText(r, "user_name", 12),
			["u/suc"] = r => setUserText(r, "comment", 40),
			["u/suav"] = r => setAvatar(r, false),
			["u/sua"] = consumeAP,
			["u/saam"] = buyAP,
			["u/saa"] = recoverAP,
			["u/sar"] = setAge,
			["log/stl"] = tutorialLog,
			["mp/srt"] = r => { if (r.rec == null) return fail(1); if (r.s("token") == "") return fail(2); r.rec["push_token"] = r.s("token"); return ok(); },
			["ms/smsi"] = switchIssue,
			["ms/scms"] = switchCancel,
			["ms/sms"] = switchRun,
			// Avatars: the user's own (held), then the whole collection.
			["a/gmal"] = r => r.rec == null ? fail(9) : ok("TUserAvatarListVEntity", avatars(r.rec).Where(x => N(x, "avatar_num") > 0).ToList()),
			["a/gmcl"] = r => r.rec == null ? fail(9) : ok("TUserAvatarListVEntity", avatars(r.rec), "MAvatarCategoryTypeVEntity", rows("MAvatarCategoryTypeVEntity"), "MAvatarSkillTypeVEntity", rows("MAvatarSkillTypeVEntity"), "TUserRecipeCdNameVEntity", rows("Recipes").Select(x => new Row { { "recipe_cd", S(x, "recipe_cd") }, { "recipe_name", S(x, "recipe_name") } }).ToList()),
			["a/garl"] = r => ok("MAvatarRecipeListVEntity", rows("Recipes").Where(x => S(x, "avatar_cd") == r.s("avatar_cd")).Select(x => new Row { { "avatar_cd", S(x, "avatar_cd") }, { "recipe_cd", S(x, "recipe_cd") }, { "recipe_name", S(x, "recipe_name") } }).ToList()),
			["a/sua"] = r => setAvatar(r, true),
			["a/suaf"] = r => avatarFlag(r, "favorite_flg", r.s("favorite_type") == "1" ? "1" : "0"),
			["a/snar"] = r => avatarFlag(r, "read_flg", "1"),
			["a/sta"] = r => { if (r.rec == null) return fail(9); add(D(r.rec, "count"), "tap", Math.Max(1, r.n("tap_count"))); return ok(); },
			// Items and storage.
			["it/guibl"] = r => r.rec == null ? fail(9) : ok("TUserItemBoostVEntity", boosts(r.rec)),
			["it/guil"] = r => r.rec == null ? fail(9) : ok("TUserItemVEntity", items(r.rec)),
			["it/guinl"] = r => r.rec == null ? fail(9) : storageReply(r.rec, ok()),
			["it/ssi"] = sellIngredient,
			["it/salb"] = expandStorage,
			["it/ssbi"] = selectBoosts,
			// Stages.
			["st/gnml"] = r => r.rec == null ? fail(9) : ok("MStageVEntity", stages(false), "TUserAreaVEntity", areas(r.rec)),
			["st/guns"] = r => r.rec == null ? fail(9) : ok("TUserStageVEntity", openEventStages(r.rec).Values.OfType<Row>().OrderBy(x => N(x, "stage_id")).ToList()),
			["st/gei"] = r => ok("MEventInfomationVEntity", rows("MEventInfomationVEntity"), "play_count", r.rec == null ? 0 : N(D(r.rec, "count"), "event_play")),
			["st/gs"] = stageData,
			["st/sc"] = r => pay(r, cfgN("continue_money"), false) ? ok("TUserVEntity", userOut(r.rec)) : fail(r.rec == null ? 9 : 1),
			["st/ssr"] = stageResult,
			["st/sarm"] = r => unlockArea(r, false),
			["st/sarfs"] = r => unlockArea(r, true),
			// Recipes and cooking.
			["c/grl"] = recipeList,
			["c/gial"] = ingredientsArea,
			["c/sec"] = cook,
			// Missions.
			["m/guml"] = r => r.rec == null ? fail(9) : missionReply(r.rec, ok(), 0),
			["m/gml"] = r => r.rec == null ? fail(9) : missionReply(r.rec, ok(), 0),
			["m/sma"] = r => claimMission(r, 1),
			["m/sms"] = r => claimMission(r, 2),
			["m/smp"] = r => claimMission(r, 3),
			["m/smo"] = r => claimMission(r, 4),
			// Friends.
			["f/gl"] = r => friendList(r, 0),
			["f/grl"] = r => friendList(r, 1),
			["f/gpl"] = r => friendList(r, 2),
			["f/gfs"] = r => friendList(r, 3),
			["f/sfc"] = r => friendAction(r, 0),
			["f/sfrq"] = r => friendAction(r, 1),
			["f/sfa"] = r => friendAction(r, 2),
			["f/sfr"] = r => friendAction(r, 3),
			["f/sfrl"] = r => friendAction(r, 4),
			["p/sglf"] = sendLife,
			// Presents and login bonus.
			["p/gpbl"] = r => r.rec == null ? fail(9) : ok("TUserPresentBoxVEntity", presents(r.rec)),
			["p/spi"] = r => receivePresents(r, r.n("present_box_id")),
			["p/sbpi"] = r => receivePresents(r, 0),
			["p/subr"] = r => { if (r.rec == null) return fail(9); r.u["ap_auto_return"] = S(r.u, "ap_auto_return") == "1" ? "0" : "1"; return ok("TUserVEntity", userOut(r.rec)); },
			["lb/slb"] = loginBonus,
			// Treasure chests.
			["tb/gutbl"] = r => r.rec == null ? fail(9) : ok("TUserTreasureBoxList", boxes(r.rec), "SvCurrentTime", stamp(now()), "UnlockTime", cfgN("treasure_unlock_minutes"), "UnlockUseMoney", cfgN("treasure_unlock_money")),
			["tb/ssutb"] = r => boxAction(r, 0),
			["tb/sutb"] = r => boxAction(r, 1),
			["tb/sotb"] = r => boxAction(r, 2),
			// Shop and store.
			["s/gpl"] = r => r.rec == null ? fail(9) : ok("MShopBoostItemVEntity", shop(r.rec, "MShopBoostItemVEntity"), "MShopRoomItemVEntity", shop(r.rec, "MShopRoomItemVEntity")),
			["s/gsbl"] = r => r.rec == null ? fail(9) : ok("MShopBoostItemVEntity", shop(r.rec, "MShopBoostItemVEntity")),
			["s/ssbip"] = buyProduct,
			["s/gspl"] = r => r.rec == null ? fail(9) : ok("MStoreItemVEntity", rows("MStoreItemVEntity"), "AgeType", N(r.u, "age_type"), "RemainingMoney", remainingMoney(r.rec)),
			["s/ssmp"] = buyStoreItem,
		};
		return s_Handlers = h;
	}

	// ----- users ------------------------------------------------------------------------
	static Row createUser(Req r)
	{
		int id = N(s_State, "next_user_id");
		s_State["next_user_id"] = id + 1;
		Row firstAvatar = rows("TUserAvatarListVEntity").First();
		var u = new Row(D(cfg, "new_user"));
		u["user_id"] = id; u["user_name"] = ""; u["inquiry_id"] = code(10); u["avatar_cd"] = S(firstAvatar, "avatar_cd");
		u["mobile_switch_id"] = u["mobile_switch_pass"] = u["mobile_switch_at"] = "";
		var rec = new Row { { "u", u }, { "created_at", stamp(now()) }, { "os_type", r.s("os_type") }, { "device_name", r.s("device_name") } };
		D(rec, "avatars")[S(firstAvatar, "avatar_cd")] = new Row { { "avatar_num", 1 }, { "read_flg", "1" }, { "favorite_flg", "0" } };
		Row first = stages(false).OrderBy(x => N(x, "stage_id")).First();
		D(rec, "stages")[S(first, "stage_id")] = new Row { { "stage_id", N(first, "stage_id") }, { "clear_star_num", 0 }, { "clear_num", 0 }, { "clear_score", 0 } };
		D(rec, "areas")[S(first, "area_id")] = "1";
		foreach (var e in D(cfg, "new_user_ingredients")) D(rec, "ingredients")[e.Key] = Convert.ToInt32(e.Value);
		foreach (var e in D(cfg, "new_user_items")) D(rec, "items")[e.Key] = Convert.ToInt32(e.Value);
		foreach (Row p in L(cfg, "welcome_presents").OfType<Row>()) givePresent(rec, p, "system");
		users[id.ToString()] = rec;
		return ok("TUserVEntity", userOut(rec));
	}

	static Row login(Req r)
	{
		if (r.rec == null) return fail(9);
		if (r.s("inquiry_id") != "" && r.s("inquiry_id") != S(r.u, "inquiry_id")) return fail(1);
		Row c = D(r.rec, "count");
		if (S(r.rec, "last_login") != today) { r.rec["last_login"] = today; add(c, "login", 1); r.u["ads_home_cnt"] = cfgN("ads_home_daily"); }
		return ok("TUserVEntity", userOut(r.rec), "MAdsVEntity", rows("MAdsVEntity"));
	}

	/// <summary>The user as the client stores it, with the derived fields brought up to date.</summary>
	static Row userOut(Row rec)
	{
		Row u = D(rec, "u");
		Row av = byKey("TUserAvatarListVEntity", "avatar_cd", S(u, "avatar_cd"));
		u["avatar_name"] = S(av, "avatar_name");
		u["avatar_description"] = S(av, "description");
		var st = D(rec, "stages").Values.OfType<Row>().ToList();
		u["star_total_num"] = st.Sum(x => N(x, "clear_star_num"));
		u["stage_id"] = st.Count == 0 ? 0 : st.Max(x => N(x, "stage_id"));
		u["ingredient_num"] = D(rec, "ingredients").Values.Sum(v => Convert.ToInt32(v));
		return new Row(u);
	}

	static Row setUserText(Req r, string iKey, int iMax)
	{
		if (r.rec == null) return fail(9);
		string v = r.s(iKey).Trim();
		if ((iKey == "user_name" && v == "") || v.Length > iMax) return fail(1);
		r.u[iKey] = v;
		return ok("TUserVEntity", userOut(r.rec));
	}

	static Row setAvatar(Req r, bool iWithList)
	{
		if (r.rec == null) return fail(9);
		if (N(D(D(r.rec, "avatars"), r.s("avatar_cd")), "avatar_num") < 1) return fail(1);
		r.u["avatar_cd"] = r.s("avatar_cd");
		return iWithList ? ok("TUserVEntity", userOut(r.rec), "TUserAvatarListVEntity", avatars(r.rec)) : ok("TUserVEntity", userOut(r.rec));
	}

	static Row consumeAP(Req r)
	{
		if (r.rec == null) return fail(9);
		if (N(r.u, "ap") < 1) return fail(1);
		add(r.u, "ap", -1);
		if (r.s("recovery_ap_remaining_time") != "") r.rec["ap_time"] = r.s("recovery_ap_remaining_time");
		add(D(r.rec, "count"), "play", 1);
		return ok("TUserVEntity", userOut(r.rec));
	}

	static Row buyAP(Req r)
	{
		if (!pay(r, cfgN("ap_buy_money"), false)) return fail(r.rec == null ? 9 : 1);
		r.u["ap"] = Math.Max(N(r.u, "ap"), 0) + cfgN("ap_max");
		return ok("TUserVEntity", userOut(r.rec));
	}

	static Row recoverAP(Req r)
	{
		if (r.rec == null) return fail(9);
		int n = r.n("ap_num"), ap = N(r.u, "ap");
		if (n <= 0) return fail(1);
		// A timer recovery (with a next recovery time) stops at the maximum; a grant may pass it.
		if (r.s("recovery_ap_remaining_time") != "") { r.rec["ap_time"] = r.s("recovery_ap_remaining_time"); r.u["ap"] = Math.Max(ap, Math.Min(ap + n, cfgN("ap_max"))); }
		else r.u["ap"] = ap + n;
		return ok("TUserVEntity", userOut(r.rec));
	}

	static Row setAge(Req r)
	{
		if (r.rec == null) return fail(9);
		int y = r.n("year"), m = r.n("month");
		DateTime t = now();
		if (y < 1900 || m < 1 || m > 12 || new DateTime(y, m, 1) > t) return fail(1);
		int age = t.Year - y - (t.Month < m ? 1 : 0);
		r.u["age_year"] = y; r.u["age_month"] = m;
		r.u["age_type"] = age < 16 ? "1" : age < 20 ? "2" : "3";
		return ok("TUserVEntity", userOut(r.rec));
	}

	static Row tutorialLog(Req r)
	{
		if (r.rec == null) return fail(9);
		L(r.rec, "tutorials").Add(r.s("tutorial_cd"));
		if (r.s("tutorial_cd") == S(cfg, "tutorial_last_cd")) r.u["tutorial_type"] = "1";
		return ok("TUserVEntity", userOut(r.rec));
	}

	// ----- mobile switch ------------------------------------------------------------------
	static Row switchIssue(Req r)
	{
		if (r.rec == null) return fail(9);
		if (S(r.u, "mobile_switch_id") != "" && time(S(r.u, "mobile_switch_at")).AddDays(7) > now()) return fail(1);
		string id;
		do id = code(10); while (users.Values.OfType<Row>().Any(x => S(D(x, "u"), "mobile_switch_id") == id));
		r.u["mobile_switch_id"] = id;
		r.u["mobile_switch_pass"] = code(8);
		r.u["mobile_switch_at"] = stamp(now());
		return ok("TUserVEntity", userOut(r.rec));
	}

	static Row switchCancel(Req r)
	{
		if (r.rec == null) return fail(9);
		if (S(r.u, "mobile_switch_id") == "") return fail(1);
		r.u["mobile_switch_id"] = r.u["mobile_switch_pass"] = r.u["mobile_switch_at"] = "";
		return ok("TUserVEntity", userOut(r.rec));
	}

	/// <summary>
	/// Moves the account with the given ID and password to the calling device: the account gets a
	/// new inquiry_id, so a login from the old device (sending the old one) answers 1.
	/// </summary>
	static Row switchRun(Req r)
	{
		string id = r.s("mobile_switch_id");
		Row rec = id == "" ? null : users.Values.OfType<Row>().FirstOrDefault(x => S(D(x, "u"), "mobile_switch_id") == id);
		if (rec == null || time(S(D(rec, "u"), "mobile_switch_at")).AddDays(7) < now()) return fail(1);
		Row u = D(rec, "u");
		if (S(u, "mobile_switch_pass") != r.s("mobile_switch_pass")) return fail(2);
		u["mobile_switch_id"] = u["mobile_switch_pass"] = u["mobile_switch_at"] = "";
		u["inquiry_id"] = code(10);
		rec["os_type"] = r.s("os_type"); rec["device_name"] = r.s("device_name");
		string apTime = S(rec, "ap_time");
		if (apTime == "") apTime = stamp(now().AddMinutes(cfgN("ap_recover_minutes")));
		return ok("TUserVEntity", userOut(rec), "recovery_ap_remaining_time", apTime);
	}

	// ----- avatars ----------------------------------------------------------------------
	static List<Row> avatars(Row rec)
	{
		Row own = D(rec, "avatars");
		string mine = S(D(rec, "u"), "avatar_cd");
		return rows("TUserAvatarListVEntity").Select(m =>
		{
			Row o = own.TryGetValue(S(m, "avatar_cd"), out object v) ? v as Row : null;
			Row x = copy(m);
			x["avatar_num"] = N(o, "avatar_num");
			x["read_flg"] = o == null ? "1" : S(o, "read_flg");
			x["favorite_flg"] = o == null ? "0" : S(o, "favorite_flg");
			x["my_avater_flg"] = S(m, "avatar_cd") == mine ? "1" : "0";
			// Released: held, or its recipe is held (so the collection tells how to cook it).
			Row recipe = byKey("Recipes", "recipe_cd", S(m, "recipe_cd"));
			x["lock_state_flg"] = N(o, "avatar_num") > 0 || (recipe != null && hasRecipe(rec, recipe)) ? "1" : "0";
			return x;
		}).ToList();
	}

	static Row avatarFlag(Req r, string iFlag, string iValue)
	{
		if (r.rec == null) return fail(9);
		Row own = D(r.rec, "avatars");
		if (!own.ContainsKey(r.s("avatar_cd"))) return fail(1);
		D(own, r.s("avatar_cd"))[iFlag] = iValue;
		return ok("TUserAvatarListVEntity", avatars(r.rec));
	}

	// ----- items, storage, incentives ----------------------------------------------------------
	static List<Row> boosts(Row rec)
	{
		Row have = D(rec, "items");
		var sel = L(rec, "boost_selected").Select(x => x.ToString()).ToList();
		return rows("MItemBoostVEntity").Select(m =>
		{
			Row p = rows("MShopBoostItemVEntity").FirstOrDefault(x => N(x, "product_item_id") == N(m, "item_id"));
			return new Row
			{
				{ "user_id", N(D(rec, "u"), "user_id") }, { "item_cd", S(m, "item_cd") }, { "item_name", S(m, "item_name") }, { "item_description", S(m, "item_description") },
				{ "item_num", N(have, S(m, "item_cd")) }, { "boost_selected_type", sel.Contains(S(m, "item_cd")) ? "1" : "0" }, { "boost_type", S(m, "boost_type") },
				{ "boost_activate_time", m.TryGetValue("boost_activate_time", out object t) ? t : 0 }, { "boost_activate_value", m.TryGetValue("boost_activate_value", out object v) ? v : 0 },
				{ "boost_value", m.TryGetValue("boost_value", out object b) ? b : 0 },
				{ "product_id", N(p, "product_id") }, { "product_num", N(p, "product_num") }, { "price_num", N(p, "price_num") },
			};
		}).ToList();
	}

	static List<Row> items(Row rec)
	{
		Row have = D(rec, "items"), got = D(rec, "items_got");
		// Items kept in the box: not boosts (type 1) nor what is only found in stages (gunny bags, chests).
		return rows("MItemVEntity").Where(m => int.TryParse(S(m, "item_type"), out int t) && t != 1).Select(m => new Row
		{
			{ "user_id", N(D(rec, "u"), "user_id") }, { "item_cd", S(m, "item_cd") }, { "item_name", S(m, "item_name") }, { "item_description", S(m, "item_description") },
			{ "item_num", N(have, S(m, "item_cd")) }, { "item_id", N(m, "item_id") }, { "item_type", N(m, "item_type") }, { "item_img", S(m, "item_img") }, { "acquired_num", N(got, S(m, "item_cd")) },
		}).ToList();
	}

	static List<Row> ingredients(Row rec)
	{
		Row have = D(rec, "ingredients");
		return rows("Ingredients").Where(m => N(have, S(m, "ingredient_cd")) > 0).Select(m => ingredientRow(rec, m, N(have, S(m, "ingredient_cd")))).ToList();
	}

	static Row ingredientRow(Row rec, Row m, int iNum)
	{
		return new Row { { "user_id", N(D(rec, "u"), "user_id") }, { "ingredient_cd", S(m, "ingredient_cd") }, { "ingredient_name", S(m, "ingredient_name") }, { "ingredient_description", S(m, "ingredient_description") }, { "ingredient_num", iNum } };
	}

	/// <summary>Room left in the ingredient box (item_box_limit_num; the user's ingredient_num is the number held).</summary>
	static int storageFree(Row rec) { return N(D(rec, "u"), "item_box_limit_num") - D(rec, "ingredients").Values.Sum(v => Convert.ToInt32(v)); }

	static Row storageReply(Row rec, Row iReply)
	{
		iReply["TUserIngredientsVEntity"] = ingredients(rec);
		iReply["IngredientsToCoin"] = cfgN("ingredient_to_coin");
		iReply["ExtBoxUpNum"] = cfgN("ext_box_up_num");
		iReply["ExtBoxMoney"] = cfgN("ext_box_money");
		return iReply;
	}

	static Row sellIngredient(Req r)
	{
		if (r.rec == null) return fail(9);
		Row have = D(r.rec, "ingredients");
		string cd = r.s("ingredient_cd");
		int n = r.n("sell_num");
		if (n <= 0 || N(have, cd) < n) return storageReply(r.rec, fail(1));
		add(have, cd, -n);
		if (N(have, cd) == 0) have.Remove(cd);
		add(r.u, "coin", n * cfgN("ingredient_to_coin"));
		return storageReply(r.rec, ok("TUserVEntity", userOut(r.rec)));
	}

	static Row expandStorage(Req r)
	{
		if (r.rec == null) return fail(9);
		if (N(r.u, "item_box_limit_num") + cfgN("ext_box_up_num") > cfgN("item_box_max")) return storageReply(r.rec, fail(2));
		if (!pay(r, cfgN("ext_box_money"), false)) return storageReply(r.rec, fail(1));
		add(r.u, "item_box_limit_num", cfgN("ext_box_up_num"));
		return storageReply(r.rec, ok("TUserVEntity", userOut(r.rec)));
	}

	static Row selectBoosts(Req r)
	{
		if (r.rec == null) return fail(9);
		var list = Json.Deserialize(r.s("boost_selected_cd_list")) as List<object> ?? new List<object>();
		var cds = list.OfType<Row>().Select(x => S(x, "item_cd")).Where(cd => byKey("MItemBoostVEntity", "item_cd", cd) != null).Distinct().ToList();
		r.rec["boost_selected"] = cds.Cast<object>().ToList();
		return ok("TUserItemBoostVEntity", boosts(r.rec));
	}

	/// <summary>Pays gold (free gold first) or coins; false, with nothing taken, when short.</summary>
	static bool pay(Req r, int iPrice, bool iCoin) { return r.rec != null && pay(r.rec, iPrice, iCoin); }
	static bool pay(Row rec, int iPrice, bool iCoin)
	{
		Row u = D(rec, "u");
		if (iCoin) { if (N(u, "coin") < iPrice) return false; add(u, "coin", -iPrice); return true; }
		int free = N(u, "money_free"), paid = N(u, "money");
		if (free + paid < iPrice) return false;
		int fromFree = Math.Min(free, iPrice);
		u["money_free"] = free - fromFree;
		u["money"] = paid - (iPrice - fromFree);
		return true;
	}

	/// <summary>
	/// Gives an incentive. Types as the client's icons read them: 1 boost, 2 and 3 tickets (items),
	/// 4 ingredient, 5 soy sauce (AP), 6 coin, F gold; A gives an avatar.
	/// </summary>
	static void grant(Row rec, string iType, string iCd, int iNum)
	{
		Row u = D(rec, "u");
		switch (iType)
		{
			case "1": case "2": case "3": add(D(rec, "items"), iCd, iNum); add(D(rec, "items_got"), iCd, iNum); break;
			case "4": add(D(rec, "ingredients"), iCd, iNum); break;
			case "5": add(u, "ap", iNum); break;
			case "6": add(u, "coin", iNum); break;
			case "F": add(u, "money_free", iNum); break;
			case "A": giveAvatar(rec, iCd); break;
		}
	}

	/// <summary>Adds one of an avatar; true when it is the first one.</summary>
	static bool giveAvatar(Row rec, string iCd)
	{
		Row a = D(D(rec, "avatars"), iCd);
		bool isNew = N(a, "avatar_num") == 0;
		add(a, "avatar_num", 1);
		if (isNew) { a["read_flg"] = "0"; a["favorite_flg"] = "0"; }
		return isNew;
	}

	static Row adsIncentive(Req r)
	{
		if (r.rec == null) return fail(9);
		Row m = byKey("MAdsIncentiveVEntity", "ads_key", r.s("ads_key"));
		if (m == null) return fail(1);
		// ads_home_cnt is what is left of today's home movies (set again at the first login of a day).
		if (r.s("ads_key") == "Home" && N(r.u, "ads_home_cnt") <= 0) return fail(2);
		grant(r.rec, S(m, "incentive_type"), S(m, "incentive_cd"), N(m, "incentive_num"));
		add(D(r.rec, "count"), "ads", 1);
		if (r.s("ads_key") == "Home") add(r.u, "ads_home_cnt", -1);
		return ok("TUserVEntity", userOut(r.rec), "MAdsIncentiveVEntity", m);
	}

	// ----- stages -------------------------------------------------------------------------
	static bool isEventMap(int iMapId) { return S(byKey("MMapVEntity", "map_id", iMapId), "map_type") == "1"; }
	static List<Row> stages(bool iEvent) { return rows("MStageVEntity").Where(s => isEventMap(N(s, "map_id")) == iEvent).ToList(); }

	static List<Row> areas(Row rec)
	{
		Row open = D(rec, "areas");
		return rows("Areas").Select(a =>
		{
			Row x = copy(a);
			x["user_id"] = N(D(rec, "u"), "user_id");
			x["area_lock_state"] = S(open, S(a, "area_id")) == "0" ? "0" : "1";
			return x;
		}).ToList();
	}

	/// <summary>The user's stages, with each event map's first stage open to everyone (not stored until played).</summary>
	static Row openEventStages(Row rec)
	{
		Row mine = new Row(D(rec, "stages"));
		foreach (Row s in stages(true).Where(x => N(x, "prev_stage_id") == 0 && !mine.ContainsKey(S(x, "stage_id"))))
			mine[S(s, "stage_id")] = new Row { { "stage_id", N(s, "stage_id") }, { "clear_star_num", 0 }, { "clear_num", 0 }, { "clear_score", 0 } };
		return mine;
	}

	static Row stageData(Req r)
	{
		Row s = byKey("MStageVEntity", "stage_id", r.n("stage_id"));
		if (s == null) return fail(1);
		Func<string, List<Row>> of = t => rows(t).Where(x => !x.ContainsKey("stage_id") || N(x, "stage_id") == r.n("stage_id")).ToList();
		return ok("MStageVEntity", s, "MStageConditionVEntity", of("MStageConditionVEntity"), "MStageLadderSwitchVEntity", of("MStageLadderSwitchVEntity"),
			"MEnemyVEntity", of("MEnemyVEntity"), "MEnemySwitchVEntity", of("MEnemySwitchVEntity"), "MObstacleButtonVEntity", of("MObstacleButtonVEntity"),
			"MRandLadderButtonVEntity", of("MRandLadderButtonVEntity"), "continue_memory_mb", S(cfg, "continue_memory_mb"));
	}

	/// <summary>
	/// Stage result: stage_result_cd "0" is a clear, "1" a failure. Used boosts are taken either
	/// way; a clear scores stars, coins and a bonus, keeps the best score, opens the stages that
	/// follow (ReleaseType "2" when one of them opens an area through a lock of type "0"), stores the
	/// gunny bags' ingredients up to the storage room and keeps a found treasure box.
	/// </summary>
	static Row stageResult(Req r)
	{
		if (r.rec == null) return fail(9);
		Row s = byKey("MStageVEntity", "stage_id", r.n("stage_id"));
		Row mine = D(r.rec, "stages");
		object openStage;
		if (s != null && !mine.ContainsKey(S(s, "stage_id")) && openEventStages(r.rec).TryGetValue(S(s, "stage_id"), out openStage)) mine[S(s, "stage_id")] = openStage;
		if (s == null || !mine.ContainsKey(S(s, "stage_id"))) return fail(1);
		Row have = D(r.rec, "items"), cnt = D(r.rec, "count");
		foreach (Row b in (Json.Deserialize(r.s("boost_use_list")) as List<object> ?? new List<object>()).OfType<Row>())
			have[S(b, "item_cd")] = Math.Max(0, N(have, S(b, "item_cd")) - Math.Max(0, N(b, "item_num")));
		if (isEventMap(N(s, "map_id"))) add(cnt, "event_play", 1);
		var got = new List<Row>();
		var incentives = new List<Row>();
		if (r.s("stage_result_cd") != "0")
			return ok("MStageVEntity", s, "StageStarNum", 0, "StageCoin", 0, "BonusScore", 0, "TUserVEntity", userOut(r.rec), "ReleaseType", "0", "TUserIngredientsVEntity", got, "TUserIncentiveVEntity", incentives);
		int score = Math.Max(0, r.n("stage_score"));
		int stars = score >= N(s, "stage_score3") ? 3 : score >= N(s, "stage_score2") ? 2 : score >= N(s, "stage_score1") ? 1 : 0;
		int bonus = Math.Max(0, r.n("limit_num")) * cfgN("bonus_score_per_limit");
		int coin = cfgN("stage_clear_coin") + (score + bonus) / Math.Max(1, cfgN("score_per_coin"));
		Row userStage = D(mine, S(s, "stage_id"));
		bool first = N(userStage, "clear_num") == 0;
		add(userStage, "clear_num", 1);
		userStage["clear_score"] = Math.Max(N(userStage, "clear_score"), score + bonus);
		userStage["clear_star_num"] = Math.Max(N(userStage, "clear_star_num"), stars);
		add(D(r.rec, "u"), "coin", coin);
		add(cnt, "clear", 1);
		cnt["best_score"] = Math.Max(N(cnt, "best_score"), score + bonus);
		if (first && cfgN("first_clear_money") > 0)
		{
			grant(r.rec, "F", "", cfgN("first_clear_money"));
			incentives.Add(new Row { { "incentive_cd", "GOLD" }, { "incentive_name", S(cfg, "gold_name") }, { "incentive_num", cfgN("first_clear_money") }, { "incentive_description", "" } });
		}
		// Stages that follow this one open. An area is "1" once reached and "0" once its lock is passed:
		// by reaching the next area where its lock type is "0", else with gold or stamps.
		string release = "0";
		foreach (Row next in rows("MStageVEntity").Where(x => N(x, "prev_stage_id") == N(s, "stage_id")))
		{
			if (mine.ContainsKey(S(next, "stage_id"))) continue;
			mine[S(next, "stage_id")] = new Row { { "stage_id", N(next, "stage_id") }, { "clear_star_num", 0 }, { "clear_num", 0 }, { "clear_score", 0 } };
			Row open = D(r.rec, "areas");
			if (open.ContainsKey(S(next, "area_id"))) continue;
			open[S(next, "area_id")] = "1";
			if (S(s, "area_lock_type") == "0") { open[S(s, "area_id")] = "0"; release = "2"; }
		}
		// Gunny bags: a bag whose code is an ingredient gives it; any other gives the stage's drops in turn.
		var drops = (s.TryGetValue("drop_ingredients", out object dl) ? dl as List<object> : null) ?? new List<object>();
		int k = 0;
		var gained = new Row();
		foreach (Row g in (Json.Deserialize(r.s("gunny_bag")) as List<object> ?? new List<object>()).OfType<Row>())
			for (int i = 0; i < Math.Max(0, N(g, "gunny_bug_num")); i++)
			{
				string cd = byKey("Ingredients", "ingredient_cd", S(g, "gunny_bug_cd")) != null ? S(g, "gunny_bug_cd") : drops.Count > 0 ? drops[k++ % drops.Count].ToString() : "";
				if (cd == "" || storageFree(r.rec) <= 0) continue;
				add(D(r.rec, "ingredients"), cd, 1);
				add(gained, cd, 1);
			}
		foreach (var e in gained) got.Add(ingredientRow(r.rec, byKey("Ingredients", "ingredient_cd", e.Key), Convert.ToInt32(e.Value)));
		Row box = r.s("treasurebox_cd") == "" ? null : byKey("Treasures", "treasure_cd", r.s("treasurebox_cd"));
		var boxList = L(r.rec, "boxes");
		if (box != null && boxList.Count < cfgN("treasure_box_max"))
		{
			int id = N(r.rec, "box_seq") + 1;
			r.rec["box_seq"] = id;
			boxList.Add(new Row { { "treasure_box_id", id }, { "treasure_cd", S(box, "treasure_cd") }, { "area_id", N(s, "area_id") }, { "stage_id", N(s, "stage_id") }, { "find_at", stamp(now()) }, { "open_start_at", "" }, { "receipt_at", "" }, { "state", "1" } });
		}
		return ok("MStageVEntity", s, "StageStarNum", stars, "StageCoin", coin, "BonusScore", bonus, "TUserVEntity", userOut(r.rec), "ReleaseType", release,
			"TUserIngredientsVEntity", got, "TUserIncentiveVEntity", incentives);
	}

	/// <summary>Opens the first locked area reached, paid in gold or in friend stamps: 1 none, 2 short.</summary>
	static Row unlockArea(Req r, bool iStamps)
	{
		if (r.rec == null) return fail(9);
		Row open = D(r.rec, "areas");
		string area = open.Where(e => e.Value.ToString() == "1").Select(e => e.Key).OrderBy(x => int.Parse(x)).FirstOrDefault();
		if (area == null) return fail(1);
		if (iStamps) { if (N(r.u, "friend_stamp_num") < cfgN("unlock_area_stamps")) return fail(2); add(r.u, "friend_stamp_num", -cfgN("unlock_area_stamps")); }
		else if (!pay(r, cfgN("unlock_area_money"), false)) return fail(2);
		open[area] = "0";
		return ok("TUserVEntity", userOut(r.rec));
	}

	// ----- recipes and cooking ------------------------------------------------------------
	static List<Row> recipeIngredients(Row iRecipe) { return ((iRecipe.TryGetValue("ingredients", out object o) ? o as List<object> : null) ?? new List<object>()).OfType<Row>().ToList(); }
	static bool hasRecipe(Row rec, Row iRecipe) { return S(D(rec, "areas"), S(iRecipe, "area_id")) == "0"; }

	static Row recipeList(Req r)
	{
		if (r.rec == null) return fail(9);
		Row have = D(r.rec, "ingredients"), cooked = D(r.rec, "recipes");
		var recipes = rows("Recipes").Select(x => { Row o = copy(x, "ingredients"); o["possess_flg"] = hasRecipe(r.rec, x) ? "1" : "0"; o["coock_num"] = N(cooked, S(x, "recipe_cd")); o["area_name"] = S(byKey("MAreaIdNameVEntity", "area_id", N(x, "area_id")), "area_name"); return o; }).ToList();
		var needs = rows("Recipes").SelectMany(x => recipeIngredients(x).Select(i =>
		{
			Row m = byKey("Ingredients", "ingredient_cd", S(i, "ingredient_cd"));
			int need = N(i, "ingredient_num"), own = N(have, S(i, "ingredient_cd"));
			return new Row { { "recipe_cd", S(x, "recipe_cd") }, { "ingredient_cd", S(i, "ingredient_cd") }, { "ingredient_name", S(m, "ingredient_name") }, { "ingredient_description", S(m, "ingredient_description") }, { "ingredient_num", need }, { "possess_num", own }, { "lack_flg", own < need ? "1" : "0" } };
		})).ToList();
		return ok("TUserRecipeVEntity", recipes, "TUserRecipeIngredientsVEntity", needs, "MAreaIdNameVEntity", rows("MAreaIdNameVEntity"), "MRecipeTypeVEntity", rows("MRecipeTypeVEntity"),
			"TUserItemVEntity", items(r.rec), "CookRequestChef", cfgN("cook_chef_coin"), "CookRequestTopChef", cfgN("cook_top_chef_coin"), "MoneyToIngredients", cfgN("money_per_ingredient"));
	}

	static Row ingredientsArea(Req r)
	{
		Row recipe = byKey("Recipes", "recipe_cd", r.s("recipe_cd"));
		if (recipe == null) return fail(1);
		var list = new List<Row>();
		foreach (Row i in recipeIngredients(recipe))
			foreach (Row s in rows("MStageVEntity").Where(s => ((s.TryGetValue("drop_ingredients", out object d) ? d as List<object> : null) ?? new List<object>()).Any(x => x.ToString() == S(i, "ingredient_cd"))))
				list.Add(new Row { { "recipe_cd", S(recipe, "recipe_cd") }, { "ingredient_cd", S(i, "ingredient_cd") }, { "area_id", N(s, "area_id") }, { "area_name", S(byKey("MAreaIdNameVEntity", "area_id", N(s, "area_id")), "area_name") }, { "stage_id", N(s, "stage_id") }, { "stage_name", S(s, "stage_name") } });
		return ok("MIngredientsAreaVEntity", list);
	}

	/// <summary>
	/// Cooks a recipe: cooking_type N (free), CR/CSR (chef and top chef, paid in coins), TR/TSR
	/// (a ticket item); lack_type 0 needs every ingredient, 1 pays the missing ones in gold, 2 (a
	/// watched movie) lets them go. The ingredients held are used up and the recipe's avatar is
	/// given. Codes: 1 recipe not held, 2 ingredients short, 3 coins/ticket/gold short.
	/// </summary>
	static Row cook(Req r)
	{
		var none = new Row { { "CookingIncentiveType", "" }, { "NewFlg", "0" } };
		if (r.rec == null) { none["return_cd"] = 9; return none; }
		Row recipe = byKey("Recipes", "recipe_cd", r.s("recipe_cd"));
		if (recipe == null || !hasRecipe(r.rec, recipe)) { none["return_cd"] = 1; return none; }
		Row have = D(r.rec, "ingredients");
		int lack = recipeIngredients(recipe).Sum(i => Math.Max(0, N(i, "ingredient_num") - N(have, S(i, "ingredient_cd"))));
		string lackType = r.s("lack_type") == "" ? "0" : r.s("lack_type");
		if (lack > 0 && lackType == "0") { none["return_cd"] = 2; return none; }
		int coin = r.s("cooking_type") == "CR" ? cfgN("cook_chef_coin") : r.s("cooking_type") == "CSR" ? cfgN("cook_top_chef_coin") : 0;
		string ticket = r.s("cooking_type") == "TR" ? S(cfg, "ticket_chef_cd") : r.s("cooking_type") == "TSR" ? S(cfg, "ticket_top_chef_cd") : "";
		int gold = lackType == "1" ? lack * cfgN("money_per_ingredient") : 0;
		Row u = r.u, items = D(r.rec, "items");
		if (N(u, "coin") < coin || (ticket != "" && N(items, ticket) < 1) || N(u, "money") + N(u, "money_free") < gold) { none["return_cd"] = 3; return none; }
		pay(r.rec, coin, true);
		pay(r.rec, gold, false);
		if (ticket != "") add(items, ticket, -1);
		foreach (Row i in recipeIngredients(recipe))
		{
			string cd = S(i, "ingredient_cd");
			have[cd] = Math.Max(0, N(have, cd) - N(i, "ingredient_num"));
			if (N(have, cd) == 0) have.Remove(cd);
		}
		add(D(r.rec, "recipes"), S(recipe, "recipe_cd"), 1);
		add(D(r.rec, "count"), "cook", 1);
		Row av = byKey("TUserAvatarListVEntity", "avatar_cd", S(recipe, "avatar_cd"));
		bool isNew = giveAvatar(r.rec, S(av, "avatar_cd"));
		Row skill = byKey("MAvatarSkillTypeVEntity", "skill_type", S(av, "skill_type"));
		return ok("TUserVEntity", userOut(r.rec), "CookingIncentiveType", "Avatar", "NewFlg", isNew ? "1" : "0",
			"TCookingIncentiveVEntity", new Row { { "incentive_cd", S(av, "avatar_cd") }, { "incentive_name", S(av, "avatar_name") }, { "incentive_description", S(av, "description") }, { "avatar_skill_name", S(skill, "skill_name") } });
	}

	// ----- missions -----------------------------------------------------------------------
	static readonly string[] s_MissionKeys = { "", "TUserAvatarMissionVEntity", "TUserScoreMissionVEntity", "TUserPlayMissionVEntity", "TUserOtherMissionVEntity" };

	/// <summary>A mission's progress: a counter, or avatars held, friends, stars in total.</summary>
	static int progress(Row rec, string iCounter)
	{
		switch (iCounter)
		{
			case "avatar": return D(rec, "avatars").Values.OfType<Row>().Count(a => N(a, "avatar_num") > 0);
			case "friend": return L(rec, "friends").Count;
			case "star": return D(rec, "stages").Values.OfType<Row>().Sum(x => N(x, "clear_star_num"));
			default: return N(D(rec, "count"), iCounter);
		}
	}

	/// <summary>receipt_flg: 0 under way, 1 ready to receive, 3 received (the mission row shows it got and can't be pressed).</summary>
	static List<Row> missions(Row rec, int iCategory)
	{
		Row got = D(rec, "missions");
		return rows("Missions").Where(m => N(m, "category") == iCategory).Select(m =>
		{
			int p = progress(rec, S(m, "counter"));
			Row x = copy(m, "category", "counter", "incentive_type");
			x["user_num"] = Math.Min(p, N(m, "mission_num"));
			x["receipt_flg"] = got.ContainsKey(S(m, "mission_cd")) ? "3" : p >= N(m, "mission_num") ? "1" : "0";
			return x;
		}).ToList();
	}

	static Row missionReply(Row rec, Row iReply, int iOnly)
	{
		for (int c = 1; c <= 4; c++) if (iOnly == 0 || iOnly == c) iReply[s_MissionKeys[c]] = missions(rec, c);
		return iReply;
	}

	static Row claimMission(Req r, int iCategory)
	{
		if (r.rec == null) return fail(9);
		Row m = rows("Missions").FirstOrDefault(x => N(x, "category") == iCategory && S(x, "mission_cd") == r.s("mission_cd"));
		if (m == null) return fail(1);
		if (D(r.rec, "missions").ContainsKey(S(m, "mission_cd"))) return fail(2);
		if (progress(r.rec, S(m, "counter")) < N(m, "mission_num")) return fail(3);
		D(r.rec, "missions")[S(m, "mission_cd")] = stamp(now());
		grant(r.rec, S(m, "incentive_type"), S(m, "incentive_cd"), N(m, "incentive_num"));
		return missionReply(r.rec, ok("TUserVEntity", userOut(r.rec)), iCategory);
	}

	// ----- friends ------------------------------------------------------------------------
	static List<int> ids(Row rec, string k) { return L(rec, k).Select(x => Convert.ToInt32(x)).ToList(); }
	static void setIds(Row rec, string k, IEnumerable<int> v) { rec[k] = v.Distinct().Cast<object>().ToList(); }

	static Row friendRow(Row me, Row other, bool iWithMe)
	{
		Row u = D(other, "u");
		int id = N(u, "user_id");
		Row st = byKey("MStageVEntity", "stage_id", userOut(other)["stage_id"]);
		var x = new Row
		{
			{ "friend_user_id", id }, { "comment", S(u, "comment") }, { "avatar_cd", S(u, "avatar_cd") }, { "friend_user_name", S(u, "user_name") },
			{ "inquiry_id", S(u, "inquiry_id") }, { "stage_no", S(st, "stage_no") }, { "star_total_num", userOut(other)["star_total_num"] },
		};
		if (iWithMe) { x["user_id"] = N(D(me, "u"), "user_id"); x["push_life_type"] = S(D(me, "gifts"), id.ToString()) == today ? "1" : "0"; }
		return x;
	}

	/// <summary>0 friends (the player's own row included), 1 requests sent, 2 requests received, 3 search by name or ID.</summary>
	static Row friendList(Req r, int iType)
	{
		if (r.rec == null) return fail(9);
		int me = N(r.u, "user_id");
		IEnumerable<Row> list;
		if (iType == 0) list = new[] { r.rec }.Concat(ids(r.rec, "friends").Select(userRec));
		else if (iType == 1) list = ids(r.rec, "requests").Select(userRec);
		else if (iType == 2) list = users.Values.OfType<Row>().Where(x => ids(x, "requests").Contains(me));
		else
		{
			string w = r.s("word").Trim();
			list = w == "" ? new Row[0] : users.Values.OfType<Row>().Where(x => N(D(x, "u"), "user_id") != me && (S(D(x, "u"), "user_name").Contains(w, StringComparison.OrdinalIgnoreCase) || S(D(x, "u"), "user_id") == w || S(D(x, "u"), "inquiry_id") == w)).Take(cfgN("friend_search_max"));
		}
		var rowsOut = list.Where(x => x != null).Select(x => friendRow(r.rec, x, iType != 3)).ToList();
		string[] keys = { "TUserFriendListVEntity", "TUserRequestListVEntity", "TUserPendingListVEntity", "TUserFriendSearchVEntity" };
		return ok(keys[iType], rowsOut, "FriendStampNum", N(r.u, "friend_stamp_num"), "FriendStampMax", cfgN("friend_stamp_max"));
	}

	/// <summary>0 withdraw a request, 1 request, 2 accept, 3 refuse, 4 remove; 1 means already done or not possible.</summary>
	static Row friendAction(Req r, int iType)
	{
		if (r.rec == null) return fail(9);
		int me = N(r.u, "user_id"), other = r.n("friend_user_id");
		Row o = userRec(other);
		if (o == null || other == me) return fail(1);
		var myFriends = ids(r.rec, "friends");
		switch (iType)
		{
			case 0:
				if (!ids(r.rec, "requests").Contains(other)) return fail(1);
				setIds(r.rec, "requests", ids(r.rec, "requests").Where(x => x != other));
				break;
			case 1:
				if (myFriends.Contains(other) || ids(r.rec, "requests").Contains(other)) return fail(1);
				if (myFriends.Count >= cfgN("friend_max") || ids(o, "friends").Count >= cfgN("friend_max")) return fail(2);
				if (ids(o, "requests").Contains(me)) goto case 2;
				setIds(r.rec, "requests", ids(r.rec, "requests").Append(other));
				break;
			case 2:
				if (!ids(o, "requests").Contains(me)) return fail(1);
				if (myFriends.Count >= cfgN("friend_max") || ids(o, "friends").Count >= cfgN("friend_max")) return fail(2);
				setIds(o, "requests", ids(o, "requests").Where(x => x != me));
				setIds(r.rec, "requests", ids(r.rec, "requests").Where(x => x != other));
				setIds(r.rec, "friends", myFriends.Append(other));
				setIds(o, "friends", ids(o, "friends").Append(me));
				break;
			case 3:
				if (!ids(o, "requests").Contains(me)) return fail(1);
				setIds(o, "requests", ids(o, "requests").Where(x => x != me));
				break;
			case 4:
				if (!myFriends.Contains(other)) return fail(1);
				setIds(r.rec, "friends", myFriends.Where(x => x != other));
				setIds(o, "friends", ids(o, "friends").Where(x => x != me));
				break;
		}
		return ok();
	}

	/// <summary>Shares soy sauce with a friend once a day: the friend gets AP in the present box, the sender a friend stamp.</summary>
	static Row sendLife(Req r)
	{
		if (r.rec == null) return fail(9);
		int other = r.n("friend_user_id");
		Row o = userRec(other);
		if (o == null || !ids(r.rec, "friends").Contains(other)) return fail(2);
		Row gifts = D(r.rec, "gifts");
		if (S(gifts, other.ToString()) == today) return fail(1);
		gifts[other.ToString()] = today;
		Row p = new Row(D(cfg, "friend_gift_present"));
		p["description"] = S(r.u, "user_name") + S(p, "description");
		givePresent(o, p, S(r.u, "user_id"));
		r.u["friend_stamp_num"] = Math.Min(N(r.u, "friend_stamp_num") + 1, cfgN("friend_stamp_max"));
		add(D(r.rec, "count"), "gift", 1);
		return ok("TUserVEntity", userOut(r.rec));
	}

	// ----- presents and login bonus ----------------------------------------------------------
	static void givePresent(Row rec, Row p, string iFrom)
	{
		int id = N(rec, "present_seq") + 1;
		rec["present_seq"] = id;
		L(rec, "presents").Add(new Row
		{
			{ "present_box_id", id }, { "user_id", N(D(rec, "u"), "user_id") }, { "title", S(p, "title") }, { "description", S(p, "description") },
			{ "present_date", stamp(now()) }, { "expire_date", stamp(now().AddDays(Math.Max(1, N(p, "days")))) }, { "present_type", S(p, "present_type") },
			{ "present_cd", S(p, "present_cd") }, { "present_name", S(p, "present_name") }, { "present_num", S(p, "present_num") }, { "presenter_id", iFrom }, { "receipt_flg", "0" },
		});
		// With automatic receipt on, AP presents are taken at once.
		if (S(D(rec, "u"), "ap_auto_return") == "1" && S(p, "present_type") == "5") take(rec, (Row)L(rec, "presents").Last());
	}

	static List<Row> presents(Row rec)
	{
		DateTime t = now();
		return L(rec, "presents").OfType<Row>().Where(p => S(p, "receipt_flg") == "1" || time(S(p, "expire_date")) > t).Select(p => new Row(p)).ToList();
	}

	static void take(Row rec, Row p)
	{
		grant(rec, S(p, "present_type"), S(p, "present_cd"), N(p, "present_num"));
		p["receipt_flg"] = "1";
	}

	/// <summary>Takes one present (or all waiting ones when the ID is 0): 1 when there is none to take.</summary>
	static Row receivePresents(Req r, int iId)
	{
		if (r.rec == null) return fail(9);
		var waiting = presents(r.rec).Where(p => S(p, "receipt_flg") == "0" && (iId == 0 || N(p, "present_box_id") == iId)).Select(p => N(p, "present_box_id")).ToList();
		if (waiting.Count == 0) return fail(1);
		foreach (Row p in L(r.rec, "presents").OfType<Row>().Where(p => waiting.Contains(N(p, "present_box_id")))) take(r.rec, p);
		return ok("TUserVEntity", userOut(r.rec), "TUserPresentBoxVEntity", presents(r.rec));
	}

	/// <summary>
	/// On the first call of a day, each login bonus moves on one day and that day's reward is given;
	/// the beginner bonus ends after its last day, the others start again. receipt_flg: "1" the day
	/// given today, "2" the days received before it, "0" the rest. Return code 1 when nothing new was
	/// given today.
	/// </summary>
	static Row loginBonus(Req r)
	{
		if (r.rec == null) return fail(9);
		Row lb = D(r.rec, "login_bonus");
		bool given = false;
		var master = rows("MLoginBonusVEntity").Where(m => S(m, "expire_date") == "" || time(S(m, "expire_date")) > now()).ToList();
		var days = new List<Row>();
		foreach (Row m in master)
		{
			string id = S(m, "login_bonus_id");
			var rewards = rows("LoginBonusRewards").Where(x => S(x, "login_bonus_id") == id).OrderBy(x => N(x, "login_bonus_idx")).ToList();
			Row st = D(lb, id);
			bool ended = S(m, "login_bonus_type") == "BeginnerLoginBonus" && N(st, "count") >= rewards.Count;
			if (S(st, "last") != today && rewards.Count > 0 && !ended)
			{
				int idx = N(st, "count") % rewards.Count;
				st["count"] = N(st, "count") + 1;
				st["last"] = today;
				Row g = rewards[idx];
				grant(r.rec, S(g, "incentive_type"), S(g, "incentive_cd"), N(g, "incentive_num"));
				given = true;
			}
			int last = N(st, "count") == 0 ? -1 : (N(st, "count") - 1) % Math.Max(1, rewards.Count);
			for (int i = 0; i < rewards.Count; i++) { Row x = new Row(rewards[i]); x["receipt_flg"] = i == last && S(st, "last") == today ? "1" : i <= last ? "2" : "0"; days.Add(x); }
		}
		Row reply = ok("TUserVEntity", userOut(r.rec), "MLoginBonusVEntity", master, "TUserLoginBonusVEntity", days);
		if (!given) reply["return_cd"] = 1;
		return reply;
	}

	// ----- treasure chests ------------------------------------------------------------------
	/// <summary>unlock_state_type: 1 locked, 2 unlocking (lock_time minutes from open_start_at), 3 ready to open.</summary>
	static List<Row> boxes(Row rec)
	{
		DateTime t = now();
		return L(rec, "boxes").OfType<Row>().Select(b =>
		{
			Row m = byKey("Treasures", "treasure_cd", S(b, "treasure_cd"));
			if (S(b, "state") == "2" && time(S(b, "open_start_at")).AddMinutes(N(m, "lock_time")) <= t) b["state"] = "3";
			Row x = copy(b, "state");
			x["treasure_box_name"] = S(m, "treasure_box_name"); x["treasure_box_description"] = S(m, "treasure_box_description");
			x["lock_time"] = N(m, "lock_time"); x["unlock_state_type"] = S(b, "state");
			return x;
		}).ToList();
	}

	/// <summary>0 start unlocking (one at a time), 1 finish now for unlock_money gold, 2 open a ready box. Codes: 1 no such box or wrong state, 2 short of gold.</summary>
	static Row boxAction(Req r, int iType)
	{
		if (r.rec == null) return fail(9);
		boxes(r.rec);
		var list = L(r.rec, "boxes");
		Row b = list.OfType<Row>().FirstOrDefault(x => N(x, "treasure_box_id") == r.n("treasure_box_id"));
		Func<Row, Row> reply = x => { x["TUserTreasureBoxList"] = boxes(r.rec); return x; };
		if (b == null) return reply(fail(1));
		Row m = byKey("Treasures", "treasure_cd", S(b, "treasure_cd"));
		if (iType == 0)
		{
			if (S(b, "state") != "1" || list.OfType<Row>().Any(x => S(x, "state") == "2")) return reply(fail(1));
			b["state"] = N(m, "lock_time") <= 0 ? "3" : "2";
			b["open_start_at"] = stamp(now());
			return reply(ok());
		}
		if (iType == 1)
		{
			if (S(b, "state") != "1" && S(b, "state") != "2") return reply(fail(1));
			int left = S(b, "state") == "1" ? N(m, "lock_time") : (int)Math.Ceiling((time(S(b, "open_start_at")).AddMinutes(N(m, "lock_time")) - now()).TotalMinutes);
			int price = Math.Max(r.n("unlock_money"), (Math.Max(0, left) / Math.Max(1, cfgN("treasure_unlock_minutes")) + 1) * cfgN("treasure_unlock_money"));
			if (!pay(r, price, false)) return reply(fail(2));
			b["state"] = "3";
			if (S(b, "open_start_at") == "") b["open_start_at"] = stamp(now());
			return reply(ok("TUserVEntity", userOut(r.rec)));
		}
		if (S(b, "state") != "3") return reply(fail(1));
		var got = ((m.TryGetValue("incentives", out object o) ? o as List<object> : null) ?? new List<object>()).OfType<Row>().Select(x =>
		{
			grant(r.rec, S(x, "incentive_type"), S(x, "incentive_item_cd"), N(x, "incentive_num"));
			Row y = new Row(x); y["area_id"] = N(b, "area_id"); y["treasure_cd"] = S(b, "treasure_cd");
			return y;
		}).ToList();
		list.Remove(b);
		add(D(r.rec, "count"), "treasure", 1);
		return reply(ok("TUserVEntity", userOut(r.rec), "TIncentiveItemVEntity", got));
	}

	// ----- shop and store -------------------------------------------------------------------
	/// <summary>Products on sale; those with a limit_num (sale types 3 and 4) leave the list once bought that often.</summary>
	static List<Row> shop(Row rec, string iTable)
	{
		Row bought = D(rec, "bought");
		return rows(iTable).Where(p => N(p, "limit_num") == 0 || N(bought, S(p, "product_id")) < N(p, "limit_num")).Where(p => S(p, "end_at") == "" || time(S(p, "end_at")) > now()).ToList();
	}

	/// <summary>Buys a boost or room product with gold (price_type 1) or coins: 1 short of money, 2 not on sale.</summary>
	static Row buyProduct(Req r)
	{
		if (r.rec == null) return fail(9);
		string table = "MShopBoostItemVEntity";
		Row p = shop(r.rec, table).FirstOrDefault(x => S(x, "product_id") == r.s("product_id"));
		if (p == null) { table = "MShopRoomItemVEntity"; p = shop(r.rec, table).FirstOrDefault(x => S(x, "product_id") == r.s("product_id")); }
		if (p == null) return fail(2);
		int price = N(p, table == "MShopBoostItemVEntity" ? "price_num" : "price");
		if (!pay(r, price, N(p, "price_type") != 1)) return fail(1);
		Row item = byKey("MItemVEntity", "item_id", N(p, "product_item_id"));
		if (item != null) grant(r.rec, "1", S(item, "item_cd"), Math.Max(1, N(p, "product_num")));
		add(D(r.rec, "bought"), S(p, "product_id"), 1);
		return ok("TUserVEntity", userOut(r.rec), "MShopBoostItemVEntity", shop(r.rec, "MShopBoostItemVEntity"), "MShopRoomItemVEntity", shop(r.rec, "MShopRoomItemVEntity"));
	}

	static string month { get { return now().ToString("yyyy-MM"); } }
	/// <summary>What may still be spent this month: by age type 1 and 2 a monthly limit, otherwise no limit (-1).</summary>
	static int remainingMoney(Row rec)
	{
		string t = S(D(rec, "u"), "age_type");
		int limit = t == "1" ? cfgN("monthly_limit_under16") : t == "2" ? cfgN("monthly_limit_under20") : -1;
		return limit < 0 ? -1 : Math.Max(0, limit - N(D(rec, "spent"), month));
	}

	/// <summary>Store purchase (the receipt is taken as paid): 1 unknown product, 2 over the monthly limit, 3 age not given.</summary>
	static Row buyStoreItem(Req r)
	{
		if (r.rec == null) return fail(9);
		Row p = byKey("MStoreItemVEntity", "store_product_id", r.s("store_product_id"));
		if (p == null) return fail(1);
		if (S(r.u, "age_type") == "0") return fail(3);
		int left = remainingMoney(r.rec);
		if (left >= 0 && left < N(p, "price")) return fail(2);
		add(D(r.rec, "spent"), month, N(p, "price"));
		add(r.u, "money", N(p, "product_num"));
		int seq = N(s_State, "purchase_seq") + 1;
		s_State["purchase_seq"] = seq;
		string id = "P" + seq.ToString("D8");
		L(r.rec, "purchases").Add(new Row { { "purchase_id", id }, { "store_product_id", r.s("store_product_id") }, { "at", stamp(now()) }, { "os_type", r.s("os_type") } });
		return ok("TUserVEntity", userOut(r.rec), "purchase_id", id);
	}

	// ----- notices ------------------------------------------------------------------------------
	static List<Row> infos(Req r)
	{
		var read = r.rec == null ? new List<int>() : ids(r.rec, "info_read");
		DateTime t = now();
		return rows("MInfomationVEntity").Where(i => time(S(i, "info_start_at")) <= t && (S(i, "info_end_at") == "" || time(S(i, "info_end_at")) > t))
			.Select(i => { Row x = new Row(i); x["read_flg"] = read.Contains(N(i, "info_id")) ? "1" : "0"; return x; }).ToList();
	}

	static string code(int iLength)
	{
		const string chars = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
		var b = new StringBuilder();
		for (int i = 0; i < iLength; i++) b.Append(chars[System.Security.Cryptography.RandomNumberGenerator.GetInt32(chars.Length)]);
		return b.ToString();
	}
}
