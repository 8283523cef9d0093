/*
 * Config row pairing an animation type name with its description, filled by Parse.
 */
using UnityEngine;

public class AnimationTypeVO {
    public string name;
    public string desc;
    public void Parse(string[] str)
    {
        name = str[0];
        desc = str[1];
    }
}
