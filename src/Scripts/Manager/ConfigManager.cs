/*
 * Loads the game's CSV configuration tables from a folder that depends on the platform, and keeps
 * them as public dictionaries and lists on a MonoBehaviour. InitConfig first resolves the folder
 * with InitPach, then runs the table loaders in a fixed order. Each loader opens one file, drops
 * its first line as a header, splits each remaining line on commas and passes the fields to a
 * value object's Parse, then stores the result by its name or id. Grouped tables (skin, card,
 * photo, expression, action) are nested dictionaries whose outer key is the file-name suffix,
 * which is also written into each entry's type or sex. Nothing is loaded until InitConfig runs, so
 * every field is null before that call.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

public class ConfigManager : MonoBehaviour {

	//配置根目录
	private static string configFolderPath;
	// 是否上传配置模式
	public bool isEdit = false;


	/// <summary>
	/// The outer key is "nan" or "nv", taken from the file suffix; the inner key is each row's name
	/// column.
	/// </summary>
	public Dictionary<string,Dictionary<string,ActionConfigVO>> ActionConfig;
    public Dictionary<string, AvatarPartVO> avatarPartDic;
    public Dictionary<string, PinchConfigVO> pinchConfigDic;
    public Dictionary<string,AnimationInfoVO> AnimationInfoConfig;
    /// <summary>
    /// Each entry is a whole raw line of action_small_yanjing.csv after the header, not split on
    /// commas, so blank lines are kept as empty strings.
    /// </summary>
    public List<string> smallYanjingList; 
    public List<string> bigShentiList;  
    public Dictionary<string, ActionTypeVO> actionTypeDic;  // 动作类型
    public Dictionary<string, AnimationBundleVO> animationBundleDic; // 动画资源包
    public Dictionary<string, AnimationTypeVO> animationTypeDic; // 动画类型
    /// <summary>
    /// The outer key is one of the five part names passed to ParseExpression, such as "zui".
    /// </summary>
    public Dictionary<string,Dictionary<string, ExpressionConfigVO>> ExpressionConfig;

    /// <summary>
    /// Keyed by the id column; rows with fewer than three fields are left out.
    /// </summary>
    public Dictionary<string,PhotoInfoVO> PhotoInfoConfig;
    public Dictionary<string, Dictionary<string, PhotoConfigVO>> PhotoConfig;
    public Dictionary<string, PhotoTypeVO> photoTypeDic;

    // ------------config-----------
    //皮肤
    public Dictionary<string, Dictionary<string, SkinConfigVO>> SkinConfig;
	/// <summary>
	/// One shared instance that receives every data row of skin_default.csv in file order.
	/// </summary>
	public SkinInfoVO defaultSkinInfoVO;
    //配件
	public Dictionary<string,Dictionary<string, SkinOrnamentConfigVO>> SkinOrnamentConfig;
    /// <summary>
    /// The outer keys are "toufa_color", "shenti_color" and "yanjing_color".
    /// </summary>
    public Dictionary<string, Dictionary<string, SkinColorConfigVO>> SkinColorConfig;
    //------ 动作特有 ------
    // 气泡列表
    public List<ActionQipaoConfigVO> actionQipaoList;
    // ARkit列表
    public Dictionary<string, ActionArConfigVO> actionARConfig;

    // ---------卡片------
    public Dictionary<string,Dictionary<string, CardConfigVO>> CardConfig;
    public CardInfoVO defaultCardInfoVO;
    //卡片配置文字
    public string[] CardInfoNickList;
    public string[] CardInfoPhoneList;
    public string[] CardInfoAddressList;

    /// <summary>
    /// In the macOS editor the path is dataPath + "/version/config/", and on any other platform,
    /// the Windows editor included, it is under temporaryCachePath; isEdit then overrides both with
    /// streamingAssetsPath.
    /// </summary>
    void InitPach(){
        //工程配置路径
        if (Application.platform == RuntimePlatform.OSXEditor) {
			configFolderPath = Application.dataPath + "/version/config/";
		//上线配置路径
		} else {
			configFolderPath = Application.temporaryCachePath + "/version/config/";
		}
		//编辑路径
		if (isEdit) {
			configFolderPath = Application.streamingAssetsPath + "/version/config/";
		}
    }

	/// <summary>
    /// 配置初始化
    /// </summary>
	public void InitConfig () {
		// Must run first, because every loader builds its file path from configFolderPath.
		InitPach ();
		Debug.Log ("----InitConfig----");
		// Nothing here catches exceptions, so a missing file (File.OpenText throws) or a duplicate
		// key stops the loaders that follow, and their fields stay unset.
		InitSkinConfig ();
		InitCardConfig ();
        InitPhotoConfig();
        InitExpressionConfig();
        InitPhotoInfoConfig();
        InitAnimationConfig();
		InitAnimationInfoConfig ();
        InitPinchConfig();
        InitAvatarConfig();
		InitActionConfig ();
		Debug.Log ("----InitConfigEnd----");
    }

	// ------------config-----------
	/// <summary>
    /// 动作配置
    /// </summary>
	private void InitActionConfig(){
		// A new outer dictionary on each call, so running InitConfig again does not fail on the
		// keys ParseActionConfig adds.
		ActionConfig = new Dictionary<string, Dictionary<string, ActionConfigVO>>();
		// Reads action_nan.csv and then action_nv.csv.
		ParseActionConfig("nan");
        ParseActionConfig("nv");
        ParseActionType();
        ParseActionSmallYanjingList();
        parseActionAr();
        ParseActionBigShentiList();
        ParseActionQipao();
	}

    /// <summary>
    /// Keeps rows in file order in a list, so duplicate names are allowed here, unlike the keyed
    /// tables.
    /// </summary>
    void ParseActionQipao(){
        actionQipaoList = new List<ActionQipaoConfigVO>();
        StreamReader sr = File.OpenText(configFolderPath + "action_qipao.csv");
        string tempStr;
        int index = 0;
        while ((tempStr = sr.ReadLine()) != null)
        {
            // The first line is taken as column headers and skipped; after that index is never
            // checked again.
            if (index == 0)
            {
                index++;
            }
            else
            {
                // ","[0] is the char ','; there is no quote handling, so a comma inside a field
                // moves every later column one place.
                string[] str = tempStr.Split(","[0]);
                ActionQipaoConfigVO vo = new ActionQipaoConfigVO();
                vo.Parse(str);
                actionQipaoList.Add(vo);
            }
        }
        sr.Close();
        sr.Dispose();
    }

    void parseActionAr()
    {
        actionARConfig = new Dictionary<string, ActionArConfigVO>();
        StreamReader sr = File.OpenText(configFolderPath + "action_ar.csv");
        string tempStr;
        int index = 0;
        while ((tempStr = sr.ReadLine()) != null)
        {
            if (index == 0)
            {
                index++;
            }
            else
            {
                string[] str = tempStr.Split(","[0]);
                ActionArConfigVO vo = new ActionArConfigVO();
                vo.Parse(str);
                // Dictionary.Add throws ArgumentException on a repeated name, which stops the
                // load.
                actionARConfig.Add(vo.name, vo);
            }
        }
        sr.Close();
        sr.Dispose();
    }

    void ParseActionSmallYanjingList()
    {
        smallYanjingList = new List<string>();
        StreamReader sr = File.OpenText(configFolderPath + "action_small_yanjing.csv");
        string tempStr;
        int index = 0;
        while ((tempStr = sr.ReadLine()) != null)
        {
            if (index == 0)
            {
                index++;
            }
            else
            {
                // The line is stored as it is, commas included.
                smallYanjingList.Add(tempStr);
            }
        }
        sr.Close();
        sr.Dispose();
    }

    void ParseActionBigShentiList()
    {
        bigShentiList = new List<string>();
        StreamReader sr = File.OpenText(configFolderPath + "action_big_shenti.csv");
        string tempStr;
        int index = 0;
        while ((tempStr = sr.ReadLine()) != null)
        {
            if (index == 0)
            {
                index++;
            }
            else
            {
                bigShentiList.Add(tempStr);
            }
        }
        sr.Close();
        sr.Dispose();
    }

    void ParseActionType()
    {
        actionTypeDic = new Dictionary<string, ActionTypeVO>();
        StreamReader sr = File.OpenText(configFolderPath + "action_type.csv");
        string tempStr;
        int index = 0;
        while ((tempStr = sr.ReadLine()) != null)
        {
            if (index == 0)
            {
                index++;
            }
            else
            {
                string[] str = tempStr.Split(","[0]);
                ActionTypeVO vo = new ActionTypeVO();
                vo.Parse(str);
                actionTypeDic.Add(vo.name, vo);
            }
        }
        sr.Close();
        sr.Dispose();
    }



	/// <summary>
	/// Builds the file name from the suffix, so "nv" reads action_nv.csv. Each entry gets that
	/// suffix as sex after Parse, and the finished table is added to ActionConfig under the same
	/// key. Calling it twice with one suffix throws on that final Add.
	/// </summary>
	void ParseActionConfig(string type){
		Dictionary<string,ActionConfigVO> dictionary = new Dictionary<string, ActionConfigVO> ();
		StreamReader sr = File.OpenText(configFolderPath + "action_" + type + ".csv");
		string tempStr;
		int index = 0 ;
		while ((tempStr = sr.ReadLine ()) != null) {
			if(index == 0){
				index++;
			}else{
				string[] str = tempStr.Split(","[0]);
				ActionConfigVO vo = new ActionConfigVO ();
				vo.Parse (str);
                // Set after Parse, so every action records which gender table it came from.
                vo.sex = type;
				dictionary.Add (vo.name,vo);
			}
		}
		sr.Close();
		sr.Dispose();
		ActionConfig.Add (type,dictionary);
    }

    /// <summary>
    /// 形象部位配置
    /// </summary>

    void InitAvatarConfig() {
        ParseAvatarPart();
    }

    void ParseAvatarPart(){
        // A new dictionary on each call; rows are keyed by name, and a repeated name throws.
        avatarPartDic = new Dictionary<string, AvatarPartVO>();
        StreamReader sr = File.OpenText(configFolderPath + "avatar_part.csv");
        string tempStr;
        int index = 0;
        while ((tempStr = sr.ReadLine()) != null)
        {
            if (index == 0)
            {
                index++;
            }
            else
            {
                string[] str = tempStr.Split(","[0]);
                AvatarPartVO vo = new AvatarPartVO();
                vo.Parse(str);
                avatarPartDic.Add(vo.name, vo);
            }
        }
        sr.Close();
        sr.Dispose();
    }

    //捏捏配置
    void InitPinchConfig(){
        // Reads pinch_camera.csv, keyed by each row's name.
        pinchConfigDic = new Dictionary<string, PinchConfigVO>();
        StreamReader sr = File.OpenText(configFolderPath + "pinch_camera.csv");
        string tempStr;
        int index = 0;
        while ((tempStr = sr.ReadLine()) != null)
        {
            if (index == 0)
            {
                index++;
            }
            else
            {
                string[] str = tempStr.Split(","[0]);
                PinchConfigVO vo = new PinchConfigVO();
                vo.Parse(str);
                pinchConfigDic.Add(vo.name, vo);
            }
        }
        sr.Close();
        sr.Dispose();
    }

    // 动画
    void InitAnimationInfoConfig(){
		// Assigns a new dictionary, so any code still holding the old instance keeps a separate
		// copy.
		AnimationInfoConfig = new Dictionary<string, AnimationInfoVO>();
		StreamReader sr = File.OpenText(configFolderPath + "animationInfo.csv");
		string tempStr;
		int index = 0 ;
		while ((tempStr = sr.ReadLine ()) != null) {
			if(index == 0){
				index++;
			}else{
                string[] str = tempStr.Split(","[0]);
                // Skips short rows, such as a blank line, which splits into one field.
                // AnimationInfoVO.Parse still reads up to index 13, so only rows with fourteen or
                // more fields load.
                if (str.Length < 3)
                {
                    continue;
                }
				AnimationInfoVO vo = new AnimationInfoVO ();
                vo.Parse(str);
				AnimationInfoConfig.Add (vo.id,vo);
			}
		}
		sr.Close();
		sr.Dispose();
	}

	public void updateAnimationInfoConfig(){
		// Empties the old dictionary first; InitAnimationInfoConfig then replaces the field with a
		// freshly read one, so anyone holding the old reference sees it empty.
		AnimationInfoConfig.Clear();
		InitAnimationInfoConfig();
	}

    /// <summary>
    /// 动画配置
    /// </summary>

    void InitAnimationConfig()
    {
        // Types load before bundles; the two tables do not depend on each other.
        ParseAnimationType();
        ParseAnimationBundle();
    }

    void ParseAnimationBundle()
    {
        animationBundleDic = new Dictionary<string, AnimationBundleVO>();
        StreamReader sr = File.OpenText(configFolderPath + "animation_bundle.csv");
        string tempStr;
        int index = 0;
        while ((tempStr = sr.ReadLine()) != null)
        {
            if (index == 0)
            {
                index++;
            }
            else
            {
                string[] str = tempStr.Split(","[0]);
                AnimationBundleVO vo = new AnimationBundleVO();
                vo.Parse(str);
                animationBundleDic.Add(vo.name, vo);
            }
        }
        sr.Close();
        sr.Dispose();
    }

    void ParseAnimationType()
    {
        animationTypeDic = new Dictionary<string, AnimationTypeVO>();
        StreamReader sr = File.OpenText(configFolderPath + "animation_type.csv");
        string tempStr;
        int index = 0;
        while ((tempStr = sr.ReadLine()) != null)
        {
            if (index == 0)
            {
                index++;
            }
            else
            {
                string[] str = tempStr.Split(","[0]);
                AnimationTypeVO vo = new AnimationTypeVO();
                vo.Parse(str);
                animationTypeDic.Add(vo.name, vo);
            }
        }
        sr.Close();
        sr.Dispose();
    }


	/// <summary>
    /// 表情配置
    /// </summary>
	private void InitExpressionConfig(){
		ExpressionConfig = new Dictionary<string,Dictionary<string, ExpressionConfigVO>>();
		ParseExpression("yanjing");
		ParseExpression("zui");
		ParseExpression("meimao");
		ParseExpression("mianju");
		ParseExpression("shenti");
	}

	/// <summary>
	/// Reads "expression_" + name + ".csv", for example expression_meimao.csv, and stores the table
	/// in ExpressionConfig under that name.
	/// </summary>
	void ParseExpression(string name){
		Dictionary<string, ExpressionConfigVO> dictionary = new Dictionary<string, ExpressionConfigVO> ();
		StreamReader sr = File.OpenText(configFolderPath + "expression_" + name + ".csv");
		string tempStr;
		int index = 0 ;
		while ((tempStr = sr.ReadLine ()) != null) {
			if(index == 0){
				index++;
			}else{
				string[] str = tempStr.Split(","[0]);
				ExpressionConfigVO vo = new ExpressionConfigVO ();
                // Set before Parse; ExpressionConfigVO.Parse does not write type, so the value
                // stays.
                vo.type = name;
				vo.Parse (str);
				dictionary.Add (vo.name, vo);
			}
		}
		sr.Close();
		sr.Dispose();
		ExpressionConfig.Add (name, dictionary);
	}

	/// <summary>
    /// 照片信息配置
    /// </summary>
	private void InitPhotoInfoConfig(){
		PhotoInfoConfig = new Dictionary<string,PhotoInfoVO>();
		StreamReader sr = File.OpenText(configFolderPath + "photoInfo.csv");
		string tempStr;
		int index = 0 ;
		while ((tempStr = sr.ReadLine ()) != null) {
			if(index == 0){
				index++;
			}else{
				string[] str = tempStr.Split(","[0]);
                // Skips rows with fewer than three fields, such as a trailing blank line, before
                // Parse reads the fixed columns.
                if (str.Length < 3)
                {
                    continue;
                }
				PhotoInfoVO vo = new PhotoInfoVO ();
				vo.Parse (str);
				PhotoInfoConfig.Add (vo.id, vo);
			}
		}
		sr.Close();
		sr.Dispose();
	}

    /// <summary>
    /// Scans the whole table and copies the matching entries, by reference, into a new dictionary
    /// with the same id keys. It returns an empty dictionary when nothing matches, and
    /// PhotoInfoConfig must already be loaded.
    /// </summary>
    public Dictionary<string, PhotoInfoVO> GetPhotoInfoConfigByType(string type){
        Dictionary<string, PhotoInfoVO> dict = new Dictionary<string, PhotoInfoVO>();
        foreach (KeyValuePair<string, PhotoInfoVO> item in PhotoInfoConfig)
        {
            if (item.Value.type == type){
                dict.Add(item.Key, item.Value);
            }
        }
        return dict;
    }
	/// <summary>
    /// 重新加载照片信息表
    /// </summary>
	public void updatePhotoInfoConfig(){
		// Clears the old instance, then InitPhotoInfoConfig assigns a new dictionary read from
		// photoInfo.csv.
		PhotoInfoConfig.Clear();
		InitPhotoInfoConfig();
	}

	/// <summary>
	/// 照片配置
	/// </summary>
    private void InitPhotoConfig(){
        // The outer keys will be "action", "bg" and "item", one for each ParsePhoto call.
        PhotoConfig = new Dictionary<string, Dictionary<string, PhotoConfigVO>>();
        ParsePhoto("action");
		ParsePhoto("bg");
		ParsePhoto("item");
		ParesPhotoType();
	}
    // 获取照片
    public PhotoConfigVO GetPhotoConfigByTypeAndName(string type,string name){
        // Both indexers throw KeyNotFoundException for an unknown type or name; no null is
        // returned.
        Dictionary<string,PhotoConfigVO> dict =  PhotoConfig[type];
        return dict[name];
    }

	/// <summary>
	/// Reads photo_type.csv into photoTypeDic, keyed by name.
	/// </summary>
	void ParesPhotoType(){
        photoTypeDic = new Dictionary<string, PhotoTypeVO>();
        StreamReader sr = File.OpenText(configFolderPath + "photo_type.csv");
        string tempStr;
        int index = 0;
        while ((tempStr = sr.ReadLine()) != null)
        {
            if (index == 0)
            {
                index++;
            }
            else
            {
                string[] str = tempStr.Split(","[0]);
                PhotoTypeVO vo = new PhotoTypeVO();
                vo.Parse(str);
                photoTypeDic.Add(vo.name, vo);
            }
        }
        sr.Close();
        sr.Dispose();
    }

    void ParsePhoto(string name){
		Dictionary<string, PhotoConfigVO> dictionary = new Dictionary<string, PhotoConfigVO> ();
		StreamReader sr = File.OpenText(configFolderPath + "photo_" + name + ".csv");
		string tempStr;
		int index = 0 ;
		while ((tempStr = sr.ReadLine ()) != null) {
			if(index == 0){
				index++;
			}else{
				string[] str = tempStr.Split(","[0]);
				PhotoConfigVO vo = new PhotoConfigVO ();
				vo.Parse (str);
				// Set after Parse, so the file suffix is what ends up in type.
				vo.type = name;
				dictionary.Add (vo.name,vo);
			}
		}
		sr.Close();
		sr.Dispose();
		PhotoConfig.Add (name,dictionary);
	}

	/// <summary>
	/// 皮肤配置
	/// </summary>
	private void InitSkinConfig(){
		// Nine skin tables, each read from "skin_" + suffix, such as skin_toufa_nv.csv; the hair
		// and body tables are split by gender in the suffix.
		SkinConfig = new Dictionary<string,Dictionary<string, SkinConfigVO>>();
		ParseSkinConfig("meimao");
		ParseSkinConfig("tou");
		ParseSkinConfig("toufa_nan");
		ParseSkinConfig("toufa_nv");
		ParseSkinConfig("shenti_nan");
		ParseSkinConfig("shenti_nv");
		ParseSkinConfig("yanjing");
		ParseSkinConfig("zui");
		ParseSkinConfig("bizi");

        //默认的皮肤信息
        defaultSkinInfoVO = new SkinInfoVO();
        ParseDefaultSkinInfoVO();

        SkinColorConfig = new Dictionary<string, Dictionary<string, SkinColorConfigVO>>();
        ParseSkinColorConfig("toufa_color");
        ParseSkinColorConfig("shenti_color");
        ParseSkinColorConfig("yanjing_color");

        // The ornament tables use the same "skin_" prefix as skins and colors, for example
        // skin_maozi.csv, but go into a separate dictionary.
        SkinOrnamentConfig = new Dictionary<string, Dictionary<string, SkinOrnamentConfigVO>>();
        ParseSkinOrnamentConfig("toushi");
        ParseSkinOrnamentConfig("glass");
        ParseSkinOrnamentConfig("huzi");
        ParseSkinOrnamentConfig("maozi");
	}

    /// <summary>
    /// Same pattern as ParseSkinConfig: keyed by name, type set from the suffix after Parse, and
    /// the table added under that suffix.
    /// </summary>
    void ParseSkinOrnamentConfig(string name){
        Dictionary<string, SkinOrnamentConfigVO> dictionary = new Dictionary<string, SkinOrnamentConfigVO>();
        StreamReader sr = File.OpenText(configFolderPath + "skin_" + name + ".csv");
        string tempStr;
        int index = 0;
        while ((tempStr = sr.ReadLine()) != null)
        {
            if (index == 0)
            {
                index++;
            }
            else
            {
                string[] str = tempStr.Split(","[0]);
                SkinOrnamentConfigVO vo = new SkinOrnamentConfigVO();
                vo.Parse(str);
                vo.type = name;
                dictionary.Add(vo.name, vo);
            }
        }
        sr.Close();
        sr.Dispose();
        SkinOrnamentConfig.Add(name, dictionary);
	}
  

    void ParseDefaultSkinInfoVO() {
        StreamReader sr = File.OpenText(configFolderPath + "skin_default.csv");
        string tempStr;
        int index = 0;
        while ((tempStr = sr.ReadLine()) != null)
        {
            if (index == 0)
            {
                index++;
            }
            else
            {
                string[] str = tempStr.Split(","[0]);
                // Every data row is passed to the same object in order; how later rows combine
                // with earlier ones is decided by parseByConfig.
                defaultSkinInfoVO.parseByConfig(str);
            }
        }
        sr.Close();
        sr.Dispose();
    }



    /// <summary>
    /// Reads, for example, skin_shenti_color.csv into SkinColorConfig["shenti_color"], keyed by
    /// each row's name.
    /// </summary>
    void ParseSkinColorConfig(string name){
        Dictionary<string, SkinColorConfigVO> dictionary = new Dictionary<string, SkinColorConfigVO>();
        StreamReader sr = File.OpenText(configFolderPath + "skin_" + name + ".csv");
        string tempStr;
        int index = 0;
        while ((tempStr = sr.ReadLine()) != null)
        {
            if (index == 0)
            {
                index++;
            }
            else
            {
                string[] str = tempStr.Split(","[0]);
                SkinColorConfigVO vo = new SkinColorConfigVO();
                vo.Parse(str);
                vo.type = name;
                dictionary.Add(vo.name, vo);
            }
        }
        sr.Close();
        sr.Dispose();
        SkinColorConfig.Add(name, dictionary);
    }

    /// <summary>
    /// Reads "skin_" + name + ".csv", keys rows by name, tags them with the suffix as type, and
    /// adds the table to SkinConfig under that suffix.
    /// </summary>
    void ParseSkinConfig(string name){
		Dictionary<string,SkinConfigVO> dictionary = new  Dictionary<string, SkinConfigVO>();
		StreamReader sr = File.OpenText(configFolderPath + "skin_" + name + ".csv");
		string tempStr;
		int index = 0;
		while ((tempStr = sr.ReadLine ()) != null) {
			if(index == 0){
				index ++;
			}else{
				string[] str = tempStr.Split(","[0]);
				SkinConfigVO vo = new SkinConfigVO ();
				vo.Parse (str);
				vo.type = name;
				dictionary.Add (vo.name,vo);
			}
		}
		sr.Close ();
		sr.Dispose();
		SkinConfig.Add (name,dictionary);
	}

	/// <summary>
	/// 卡片配置
	/// </summary>
	private void InitCardConfig(){
		// Three card tables, card_bg, card_color and card_pic, keyed by suffix.
		CardConfig = new Dictionary<string,Dictionary<string, CardConfigVO>>();
		ParseCardConfig("bg");
		ParseCardConfig("color");
		ParseCardConfig("pic");

		//默认的卡片信息
		defaultCardInfoVO = new CardInfoVO();
		// Fills the instance created just above with each row of card_default.csv.
		ParseDefaultCardInfoVO();

		//用于列表选字用的卡片文字
		ParseCardInfo("nick");
		ParseCardInfo("phone");
		ParseCardInfo("address");
	}

	void ParseDefaultCardInfoVO() {
		StreamReader sr = File.OpenText(configFolderPath + "card_default.csv");
		string tempStr;
		int index = 0;
		while ((tempStr = sr.ReadLine()) != null)
		{
			if (index == 0)
			{
				index++;
			}
			else
			{
				string[] str = tempStr.Split(","[0]);
				defaultCardInfoVO.parseByConfig(str);
			}
		}
		sr.Close();
		sr.Dispose();
	}

	/// <summary>
	/// Same pattern as the skin loaders: "card_" + name, keyed by the row's name, with type set to
	/// the suffix after Parse.
	/// </summary>
	void ParseCardConfig(string name){
		Dictionary<string,CardConfigVO> dictionary = new  Dictionary<string, CardConfigVO>();
		StreamReader sr = File.OpenText(configFolderPath + "card_" + name + ".csv");
		string tempStr;
		int index = 0;
		while ((tempStr = sr.ReadLine ()) != null) {
			if(index == 0){
				index ++;
			}else{
				string[] str = tempStr.Split(","[0]);
				CardConfigVO vo = new CardConfigVO ();
				vo.Parse (str);
				vo.type = name;
				dictionary.Add (vo.name,vo);
			}
		}
		sr.Close ();
		sr.Dispose();
		CardConfig.Add (name,dictionary);
	}

	/// <summary>
	/// Reads the whole file with no header skip and splits on '\r' only. With CRLF endings,
	/// "A\r\nB\r\n" becomes "A", "\nB" and "\n", so later elements keep a leading line feed and a
	/// trailing break leaves an extra element.
	/// </summary>
	void ParseCardInfo(string name){
		StreamReader sr = File.OpenText(configFolderPath + "card_"+ name +".csv");
		string tempStr;

		tempStr = sr.ReadToEnd();

		string[] arr = tempStr.Split("\r"[0]);

		sr.Close();
		sr.Dispose();

		// Only these three names have a target field; for any other name the file is read and the
		// result dropped.
		switch (name) {
			case "nick":
				CardInfoNickList = arr;
			break;
			case "phone":
			CardInfoPhoneList = arr;
				break;
			case "address":
			CardInfoAddressList = arr;
				break;
			default:
				break;
		}
	}
}
