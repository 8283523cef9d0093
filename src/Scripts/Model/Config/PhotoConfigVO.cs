/*
 * Photo config row; Parse fills name, bundle and url from three columns and leaves type unset.
 */
using UnityEngine;

public class PhotoConfigVO {
    public string type;
    public string name;
    public string bundle;
    public string url;

    public void Parse(string[] str) {
        name = str[0];
        bundle = str[1];
        url = str[2];
    }
}
