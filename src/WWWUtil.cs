/*
 * Hands a WWW back as a plain object so a coroutine can yield on it.
 */
using UnityEngine;
 
// コルーチン戻り値をobject型にすると、UnityScriptから呼べなくなるので別hack
internal class WWWUtil 
{
    public static object YieldObject( WWW www )
    {
        return www;
    }
}
