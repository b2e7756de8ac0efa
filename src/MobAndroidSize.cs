/*
 * On Android, widens the x scale by the width the screen gains beyond 1024 when scaled to 768
 * high.
 */
using UnityEngine;

public class MobAndroidSize:MonoBehaviour
{
    void Awake()
    {
        if(ObneTra.Global.IsAndroid)
        {
            // Vector3.left is (-1,0,0), so subtracting it adds to x; on a 1280x720 screen,
            // 1280*768/720 is about 1365.3, so x grows by about 341.3.
            transform.localScale-=Vector3.left*(ObneTra.Global.screenWidth*768f/ObneTra.Global.screenHeight-1024f);
        }
    }
}
