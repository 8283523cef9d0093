// Stand-in for the game's server: the answers of moe/index.php/<controller>/<action>, each computed
// from the request and the stored data. Error codes are those the app's ErrorMsg knows.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Text.Json.Nodes;

public static class Api
{
	static readonly string[] userFields = { "id", "nickname", "password", "qq", "phone", "deviceid", "email" };
	static readonly string[] skinFields = { "sex", "toufa_nan", "toufa_nv", "tou", "meimao", "shenti_nan", "shenti_nv", "yanjing", "zui",
		"toufa_color", "shenti_color", "yanjing_color", "toushi", "glass", "huzi", "maozi", "bizi" };
	static readonly string[] ornaments = { "toushi", "glass", "huzi", "maozi" };

	public static JsonObject Answer(string action, Dictionary<string, string> form, Dictionary<string, byte[]> files, Store store)
	{
		string F(string key) { return form.TryGetValue(key, out string v) ? v : string.Empty; }
		JsonObject user, skin;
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
			case "skin/getSkinList":
				if (store.Find("users", u => Str(u, "id") == F("userid")) == null) return Msg(-1);
				JsonArray skinlist = new JsonArray();
				foreach (JsonObject row in Skins(store, F("userid")))
				{
					JsonObject entry = (JsonObject)row.DeepClone();
					entry["skinid"] = Str(row, "id");
					skinlist.Add(entry);
				}
				return new JsonObject { ["msg"] = 1, ["skinlist"] = skinlist.Count == 0 ? (JsonNode)"" : skinlist };
			case "skin/getSkinInfoById":
				skin = store.Find("skins", k => Str(k, "id") == F("id"));
				return skin == null ? Msg(-3) : new JsonObject { ["msg"] = 1, ["skininfo"] = skin.DeepClone() };
			case "skin/addSkin":
				if (store.Find("users", u => Str(u, "id") == F("userid")) == null || Skins(store, F("userid")).Count >= 4) return Msg(-1);
				bool first = !Skins(store, F("userid")).Any(k => Str(k, "current") == "1");
				skin = new JsonObject { ["id"] = store.NextId("skins").ToString(), ["userid"] = F("userid"), ["current"] = first ? "1" : "0", ["nick"] = "", ["version"] = "1" };
				store.Table("skins").Add(skin);
				return SkinSaved(store, skin, form);
			case "skin/modifySkin":
				skin = OwnSkin(store, F("id"), F("userid"));
				if (skin == null) return Msg(-3);
				skin["version"] = (int.Parse(Str(skin, "version")) + 1).ToString();
				if (Str(skin, "current") == "-1") skin["current"] = "0";
				return SkinSaved(store, skin, form);
			case "skin/saveSkinFace":
				if (store.Find("skins", k => Str(k, "id") == F("id")) == null) return Msg(-3);
				if (!files.TryGetValue("face", out byte[] face) || face.Length == 0) return Msg(-6);
				Directory.CreateDirectory(Path.Combine(store.folder, "uploads", "face"));
				File.WriteAllBytes(Path.Combine(store.folder, "uploads", "face", "face_" + F("id") + ".jpg"), face);
				return Msg(1);
			case "skin/matchSkinSimilar":
				return MatchSkins(files.TryGetValue("face", out byte[] photo) ? photo : new byte[0]);
			case "skin/saveSkinCurrent":
				skin = OwnSkin(store, F("id"), F("userid"));
				if (skin == null || Str(skin, "current") == "-1") return Msg(-3);
				foreach (JsonObject k in Skins(store, F("userid"))) if (Str(k, "current") == "1") k["current"] = "0";
				skin["current"] = "1";
				store.Save();
				return new JsonObject { ["msg"] = 1, ["skininfo"] = skin.DeepClone() };
			case "skin/saveSkinName":
				skin = store.Find("skins", k => Str(k, "id") == F("id"));
				if (skin == null) return Msg(-3);
				skin["nick"] = F("nick");
				store.Save();
				return Msg(1);
			case "skin/deleteSkin":
				skin = OwnSkin(store, F("id"), F("userid"));
				if (skin == null) return Msg(-3);
				if (Str(skin, "current") == "1") return Msg(-8);
				skin["current"] = "-1";
				store.Save();
				return Msg(1);
			case "friend/getFriendList":
				if (store.Find("users", u => Str(u, "id") == F("userid")) == null) return Msg(-1);
				JsonArray stars = new JsonArray(), phones = new JsonArray(), mine = new JsonArray();
				foreach (JsonObject f in store.Table("friends"))
					if (Str(f, "userid") == "star") stars.Add(f.DeepClone());
					else if (Str(f, "userid") == F("userid")) phones.Add(f.DeepClone());
				foreach (JsonObject k in Skins(store, F("userid")))
					if (Str(k, "current") != "-1")
						mine.Add(new JsonObject { ["id"] = "", ["skinid"] = Str(k, "id"), ["fuserid"] = F("userid"), ["fskinid"] = Str(k, "id"), ["status"] = "1",
							["name"] = Str(k, "nick"), ["qq"] = "", ["phone"] = "", ["addtime"] = "" });
				return new JsonObject { ["msg"] = 1, ["starfriends"] = OrEmpty(stars), ["phonefriends"] = OrEmpty(phones), ["qqfriends"] = "", ["myskins"] = OrEmpty(mine) };
			case "friend/getAddFriendList":
				if (store.Find("users", u => Str(u, "id") == F("userid")) == null) return Msg(-1);
				JsonArray phonelist = new JsonArray();
				foreach (string phone in F("phonelist").Split(',', StringSplitOptions.RemoveEmptyEntries))
					phonelist.Add(new JsonObject { ["phone"] = phone, ["status"] = FriendOf(store, F("userid"), "phone", phone) == null ? "0" : "2" });
				return new JsonObject { ["msg"] = 1, ["phonelist"] = OrEmpty(phonelist) };
			case "friend/judgePhoneFriend":
			case "friend/judgeQQFriend":
				string by = action == "friend/judgeQQFriend" ? "qq" : "phone";
				user = store.Find("users", u => Str(u, "id") == F("userid"));
				if (user == null) return Msg(-1);
				if (by == "phone" ? !Regex.IsMatch(F("phone"), "^\\d{11}$") : F("qq") == string.Empty) return Msg(by == "phone" ? -4 : -2);
				if (FriendOf(store, F("userid"), by, F(by)) != null) return Msg(by == "phone" ? -5 : -3);
				JsonObject other = store.Find("users", u => u != user && Str(u, by) == F(by));
				skin = other == null ? null : Skins(store, Str(other, "id")).FirstOrDefault(k => Str(k, "current") == "1");
				if (skin == null) return new JsonObject { ["msg"] = 1, ["status"] = "0", ["friendid"] = "" };
				return new JsonObject { ["msg"] = 1, ["status"] = "1", ["friendid"] = NewFriend(store, F("userid"), form, by, Str(skin, "id"), Str(other, "id"), "1") };
			case "friend/addPhoneFriendSkin":
			case "friend/addQQFriendSkin":
				by = action == "friend/addQQFriendSkin" ? "qq" : "phone";
				if (store.Find("users", u => Str(u, "id") == F("userid")) == null) return Msg(-1);
				if (by == "phone" ? !Regex.IsMatch(F("phone"), "^\\d{11}$") : F("qq") == string.Empty) return Msg(by == "phone" ? -4 : -2);
				if (FriendOf(store, F("userid"), by, F(by)) != null) return Msg(by == "phone" ? -5 : -3);
				skin = new JsonObject { ["id"] = store.NextId("skins").ToString(), ["userid"] = "", ["current"] = "0", ["nick"] = F("name"), ["version"] = "1" };
				store.Table("skins").Add(skin);
				SkinSaved(store, skin, form);
				return new JsonObject { ["msg"] = 1, ["friendid"] = NewFriend(store, F("userid"), form, by, Str(skin, "id"), "", "0"), ["skinid"] = Str(skin, "id") };
			case "friend/saveFriendSkin":
				JsonObject friend = store.Find("friends", f => Str(f, "id") == F("friendid"));
				if (friend == null) return Msg(-7);
				skin = store.Find("skins", k => Str(k, "id") == F("skinid") && Str(friend, "skinid") == F("skinid"));
				if (skin == null) return Msg(-6);
				skin["version"] = (int.Parse(Str(skin, "version")) + 1).ToString();
				SkinSaved(store, skin, form);
				return Msg(1);
			case "card/getCardInfoByUserId":
				if (store.Find("users", u => Str(u, "id") == F("userid")) == null) return Msg(-1);
				JsonObject own = store.Find("cards", c => Str(c, "userid") == F("userid"));
				return new JsonObject { ["msg"] = 1, ["result"] = own == null ? (JsonNode)"" : own.DeepClone() };
			case "card/getCardInfoById":
				JsonObject card = store.Find("cards", c => Str(c, "id") == F("id"));
				return card == null ? Msg(-2) : new JsonObject { ["msg"] = 1, ["result"] = card.DeepClone() };
			case "card/saveCardInfo":
				if (store.Find("users", u => Str(u, "id") == F("userid")) == null) return Msg(-1);
				card = store.Find("cards", c => Str(c, "userid") == F("userid"));
				if (card == null)
				{
					card = new JsonObject { ["id"] = store.NextId("cards").ToString(), ["userid"] = F("userid") };
					store.Table("cards").Add(card);
				}
				foreach (string f in new[] { "name", "nickname", "phone", "address", "style", "color", "pattern" }) card[f] = F(f);
				store.Save();
				return new JsonObject { ["msg"] = 1, ["result"] = Str(card, "id") };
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

	static JsonNode OrEmpty(JsonArray list) { return list.Count == 0 ? (JsonNode)"" : list; }

	// the user's friend with that phone or qq
	static JsonObject FriendOf(Store store, string userid, string by, string value)
	{
		return store.Find("friends", f => Str(f, "userid") == userid && Str(f, by) == value);
	}
	// a friend row: by phone or qq, with the skin shown for the friend (status "1": the friend's own, "0": one the user made)
	static string NewFriend(Store store, string userid, Dictionary<string, string> form, string by, string skinid, string fuserid, string status)
	{
		string id = store.NextId("friends").ToString();
		store.Table("friends").Add(new JsonObject
		{
			["id"] = id, ["userid"] = userid, ["skinid"] = skinid, ["fuserid"] = fuserid, ["fskinid"] = skinid, ["status"] = status,
			["name"] = form.TryGetValue("name", out string name) ? name : "", ["qq"] = by == "qq" ? form["qq"] : "", ["phone"] = by == "phone" ? form["phone"] : "",
			["addtime"] = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss"),
		});
		store.Save();
		return id;
	}

	// a user's skins: the character library's slots, a deleted one kept with current "-1" until it is reused
	static List<JsonObject> Skins(Store store, string userid)
	{
		return store.Table("skins").Cast<JsonObject>().Where(k => Str(k, "userid") == userid).ToList();
	}
	static JsonObject OwnSkin(Store store, string id, string userid)
	{
		return store.Find("skins", k => Str(k, "id") == id && Str(k, "userid") == userid);
	}
	static JsonObject SkinSaved(Store store, JsonObject skin, Dictionary<string, string> form)
	{
		foreach (string f in skinFields) skin[f] = form.TryGetValue(f, out string v) ? v : string.Empty;
		store.Save();
		return new JsonObject { ["msg"] = 1, ["skinid"] = Str(skin, "id"), ["version"] = Str(skin, "version"), ["current"] = Str(skin, "current") };
	}

	// the face match: four candidates drawn from the photo's own bytes (each part 1001 or 1002, the ids every
	// part's config has; an ornament may be left off); not a PNG or JPEG -5, nothing uploaded -6, a picture too
	// small to hold a face (under 1 KB) -7
	static JsonObject MatchSkins(byte[] photo)
	{
		if (photo.Length == 0) return Msg(-6);
		bool png = photo.Length > 8 && photo[0] == 137 && photo[1] == 80, jpeg = photo.Length > 2 && photo[0] == 0xFF && photo[1] == 0xD8;
		if (!png && !jpeg) return Msg(-5);
		if (photo.Length < 1024) return Msg(-7);
		JsonArray list = new JsonArray();
		for (int i = 0; i < 4; i++)
		{
			byte[] hash = SHA256.HashData(photo.Concat(new[] { (byte)i }).ToArray());
			JsonObject candidate = new JsonObject { ["id"] = "", ["version"] = "0", ["nick"] = "", ["current"] = "0" };
			for (int k = 0; k < skinFields.Length; k++)
			{
				string f = skinFields[k];
				string part = "100" + (1 + hash[k] % 2);
				candidate[f] = f == "sex" ? (hash[k] % 2 == 0 ? "nan" : "nv") : ornaments.Contains(f) && hash[k] % 3 == 0 ? "null" : part;
			}
			list.Add(candidate);
		}
		return new JsonObject { ["msg"] = 1, ["skinlist"] = list };
	}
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
