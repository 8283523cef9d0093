/// <summary>
/// Event name constants, each equal to its own identifier so the string matches the constant name.
/// They fall into groups: setup and data error; user login, binding, registration and config; skin
/// queries and edits; card lookups by id or user id and changes; and friend lists, adds, edits,
/// phone and QQ checks and face saves. Most name a success outcome, and only DATA_ERROR and
/// SKIN_MATCH_SIMILAR_ERROR name failures. NETWORK_INIT is the only one with neither a SUCC nor an
/// ERROR suffix.
/// </summary>
public class NetworkEvent
{
	public const string NETWORK_INIT = "NETWORK_INIT";
	public const string DATA_ERROR = "DATA_ERROR";
	
	public const string USER_QQ_LOGIN_SUCC = "USER_QQ_LOGIN_SUCC";
	public const string USER_PHONE_LOGIN_SUCC = "USER_PHONE_LOGIN_SUCC";
	public const string USER_NICKNAME_MODIFY_SUCC = "USER_NICKNAME_MODIFY_SUCC";
	public const string USER_PHONE_BIND_SUCC = "USER_PHONE_BIND_SUCC";
	public const string USER_QQ_BIND_SUCC = "USER_QQ_BIND_SUCC";
	public const string USER_REG_SUCC = "USER_REG_SUCC";
	public const string USER_PHONE_INITCONFIG_SUCC = "USER_PHONE_INITCONFIG_SUCC";
	
	
	public const string GET_SKIN_INFO_SUCC = "GET_SKIN_INFO_SUCC";
	public const string GET_SKIN_LIST_SUCC = "GET_SKIN_LIST_SUCC";
	public const string SKIN_ADD_SUCC = "SKIN_ADD_SUCC";
	public const string SKIN_MODIFY_SUCC = "SKIN_MODIFY_SUCC";
	public const string SKIN_SAVE_FACE_SUCC = "SKIN_SAVE_FACE_SUCC";
	public const string SKIN_MATCH_SIMILAR_SUCC = "SKIN_MATCH_SIMILAR_SUCC";
	public const string SKIN_MATCH_SIMILAR_ERROR = "SKIN_MATCH_SIMILAR_ERROR";
	public const string SKIN_CURRENT_SAVE_SUCC = "SKIN_CURRENT_SAVE_SUCC";
	public const string SKIN_SKINNAME_SAVE_SUCC = "SKIN_SKINNAME_SAVE_SUCC";
	public const string SKIN_DELETE_SUCC = "SKIN_DELETE_SUCC";
	
	public const string GET_CARD_INFO_ID_SUCC = "GET_CARD_INFO_ID_SUCC";
	public const string GET_CARD_INFO_USERID_SUCC = "GET_CARD_INFO_USERID_SUCC";
	public const string CARD_MODIFY_SUCC = "CARD_MODIFY_SUCC";
	
	public const string GET_FRIEND_LIST_SUCC = "GET_FRIEND_LIST_SUCC";
	public const string GET_ADD_FRIEND_LIST_SUCC = "GET_ADD_FRIEND_LIST_SUCC";
	public const string FRIEND_ADD_SUCC = "FRIEND_ADD_SUCC";
	public const string FRIEND_MODIFY_SUCC = "FRIEND_MODIFY_SUCC";
	public const string FRIEND_JUDGE_PHONE_SUCC = "FRIEND_JUDGE_PHONE_SUCC";
	public const string FRIEND_JUDGE_QQ_SUCC = "FRIEND_JUDGE_QQ_SUCC";
	public const string FRIEND_SAVE_FACE_SUCC = "FRIEND_SAVE_FACE_SUCC";
}
