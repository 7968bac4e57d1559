/*
 * Converts objects to JSON text and back through LitJson's JsonMapper.
 */
using UnityEngine;

public class Serialization {
    public static string serialize(object o) {
        return LitJson.JsonMapper.ToJson(o);
    }

    public static object unserialize(string str) {
        return LitJson.JsonMapper.ToNamedObject(str);
    }

}
