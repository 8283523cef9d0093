/*
 * Config row linking an animation name to its asset bundle, filled by Parse.
 */
using UnityEngine;

public class AnimationBundleVO {
    public string name;
    public string bundle;

    public void Parse(string[] str)
    {
        name = str[0];
        bundle = str[1];
    }
}
