// Stand-in for the game's server: the answers of moe/index.php/<controller>/<action>, each computed
// from the request and the stored data. Error codes are those the app's ErrorMsg knows.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

public static class Api
{
	static readonly string[] userFields = { "id", "nickname", "password", "qq", "phone", "deviceid", "email" };

	public static JsonObject Answer(string action, Dictionary<string, string> form, Dictionary<string, byte[]> files, Store store)
	{
		string F(string key) { return form.TryGetValue(key, out string v) ? v : string.Empty; }
		JsonObject user;
		switch (action)
		{
			case "init/setConfig":
				JsonObject config = (JsonObject)store.data["config"];
				return new JsonObject { ["msg"] = 1, ["isNeedVerify"] = config["isNeedVerify"].DeepClone(), ["present"] = config["present"].DeepClone(), ["version"] = config["version"].DeepClone() };
			case "init/PhoneLogin":
				return Login(store, u => F("phone") != string.Empty && Str(u, "phone") == F("phone") && Str(u, "password") == F("password"), F("phone"), F("password"));
			case "init/EmailLogin":
				return Login(store, u => F("email") != string.Empty && Str(u, "email") == F("email") && Str(u, "password") == F("password"), F("email"), F("password"));
			case "init/QQLogin":
				return Login(store, u => F("qq") != string.Empty && Str(u, "qq") == F("qq"), F("qq"), "-");
			case "init/regQQUserInfo":
				if (F("qq") == string.Empty) return Msg(-1);
				user = store.Find("users", u => Str(u, "qq") == F("qq"));
				if (user == null)
				{
					user = NewUser(store, string.Empty, string.Empty, F("qq"), string.Empty, F("deviceid"), string.Empty);
					user["nickname"] = "QQ" + user["id"];
				}
				return UserAnswer(store, user);
			case "user/regUserInfo":
				if (F("password") == string.Empty || (F("email") == string.Empty && F("phone") == string.Empty)) return Msg(-1);
				if (F("email") != string.Empty && store.Find("users", u => Str(u, "email") == F("email")) != null) return Msg(-4);
				if (F("qq") != string.Empty && store.Find("users", u => Str(u, "qq") == F("qq")) != null) return Msg(-3);
				user = NewUser(store, F("nickname"), F("password"), F("qq"), F("phone"), F("deviceid"), F("email"));
				return UserAnswer(store, user);
			case "user/bindPhone":
				return Change(store, F("id"), "phone", F("phone"), null);
			case "user/bindQQ":
				return Change(store, F("id"), "qq", F("qq"), -3);
			case "user/modifyNickName":
				return Change(store, F("id"), "nickname", F("nickname"), null);
			case "count/CountView":
				JsonObject counts = (JsonObject)store.data["counts"];
				string view = F("view");
				counts[view] = (counts[view] == null ? 0 : (int)counts[view]) + 1;
				store.Save();
				return Msg(1);
			default:
				return Msg(-1);
		}
	}

	public static JsonObject Msg(int msg) { return new JsonObject { ["msg"] = msg }; }
	public static string Str(JsonObject row, string key) { return row[key] == null ? string.Empty : row[key].ToString(); }

	static JsonObject Login(Store store, Func<JsonObject, bool> match, string account, string password)
	{
		if (account == string.Empty || password == string.Empty) return Msg(-1);
		JsonObject user = store.Find("users", match);
		return user == null ? Msg(-2) : UserAnswer(store, user);
	}

	static JsonObject NewUser(Store store, string nickname, string password, string qq, string phone, string deviceid, string email)
	{
		JsonObject user = new JsonObject { ["id"] = store.NextId("users").ToString(), ["nickname"] = nickname, ["password"] = password, ["qq"] = qq, ["phone"] = phone, ["deviceid"] = deviceid, ["email"] = email };
		store.Table("users").Add(user);
		store.Save();
		return user;
	}

	// a user's field set; taken stands for the code answered when another user holds the value
	static JsonObject Change(Store store, string id, string field, string value, int? taken)
	{
		JsonObject user = store.Find("users", u => Str(u, "id") == id);
		if (user == null || value == string.Empty) return Msg(-1);
		if (taken != null && store.Find("users", u => u != user && Str(u, field) == value) != null) return Msg(taken.Value);
		user[field] = value;
		store.Save();
		return Msg(1);
	}

	// the login answer: the user, the current skin or "", the skin list or ""
	static JsonObject UserAnswer(Store store, JsonObject user)
	{
		JsonObject info = new JsonObject();
		foreach (string f in userFields) info[f] = Str(user, f);
		List<JsonObject> skins = store.Table("skins").Cast<JsonObject>().Where(s => Str(s, "userid") == Str(user, "id")).ToList();
		JsonObject current = skins.FirstOrDefault(s => Str(s, "current") == "1");
		JsonArray list = new JsonArray();
		foreach (JsonObject s in skins) list.Add(new JsonObject { ["skinid"] = Str(s, "id"), ["current"] = Str(s, "current"), ["nick"] = Str(s, "nick") });
		return new JsonObject
		{
			["msg"] = 1,
			["userinfo"] = info,
			["skininfo"] = current == null ? (JsonNode)"" : current.DeepClone(),
			["skinlist"] = skins.Count == 0 ? (JsonNode)"" : list,
		};
	}
}
