/*
 * Calls a static method on an Android Java class through Unity's JNI bridge, then logs and returns
 * the string it gives back.
 */
using UnityEngine;

public class GPrestoManager {
    public static string GetData() {
        var _jc = new AndroidJavaClass("com.bishopsoft.Presto.SDK.Presto");
        var str = _jc.CallStatic<string>("getsData");

        Debug.Log("Presto String : " + str);

        return str;
    }
}
