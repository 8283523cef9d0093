/*
 * Holds one card's text fields, which start empty and are filled either from a JSON object keyed
 * by field name or from a positional string array.
 */
using UnityEngine;

public class CardInfoVO {
	public string id = string.Empty;
	public string name = string.Empty;
	public string nickname = string.Empty;
	public string phone = string.Empty;
	public string address = string.Empty;
	public string style = string.Empty;
	public string color = string.Empty;
	public string pattern = string.Empty;

	public CardInfoVO(){
		
	}
	
	public void parse(LitJson.JsonData data){
		// Every key is read without a presence check.
		id = data["id"].ToString();
		name = data["name"].ToString();
		nickname = data["nickname"].ToString();
		phone = data["phone"].ToString();
		address = data["address"].ToString();
		style = data["style"].ToString();
		color = data["color"].ToString();
		pattern = data["pattern"].ToString();
	}
	
	//通过config读取的数据生成vo
	public void parseByConfig(string[] str){
		// Positions 0 to 5 map to nickname through pattern, so the array needs at least six items;
		// id and name are left unchanged.
		nickname = str[0];
		phone = str[1];
		address = str[2];
		style = str[3];
		color = str[4];
		pattern = str[5];
	}
}
