// Stands in for the iTween plug-in: ScaleTo only, linear over the given time, then the
// "oncomplete" message (DontRequireReceiver).
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    Vector3 from, to;
    float duration, elapsed;
    string oncomplete;

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        var tween = target.AddComponent<iTween>();
        tween.from = target.transform.localScale;
        tween.to = (Vector3)args["scale"];
        tween.duration = Convert.ToSingle(args["time"]);
        tween.oncomplete = args["oncomplete"] as string;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float t = duration <= 0 ? 1 : Mathf.Min(1, elapsed / duration);
        transform.localScale = from + (to - from) * t;
        if (t < 1) return;
        if (oncomplete != null) gameObject.SendMessage(oncomplete, SendMessageOptions.DontRequireReceiver);
        Destroy(this);
    }
}
