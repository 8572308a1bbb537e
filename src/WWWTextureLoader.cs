using System.Collections;
using UnityEngine;

public class WWWTextureLoader : EventDispatcher
{
    private string _url;

    public static WWWTextureLoader Create()
    {
        GameObject loaderObject = new GameObject("WWWTextureLoader");
        return loaderObject.AddComponent<WWWTextureLoader>();
    }

    public void LoadTexture(string url)
    {
        _url = url;
        // The coroutine runs on this component, so its GameObject must stay active until "loaded"
        // fires.
        StartCoroutine(LoadCoroutin());
    }

    private IEnumerator LoadCoroutin()
    {
        WWW request = new WWW(_url);
        yield return request;
        // Dispatches only after the request completes, with the texture, or null when it failed.
        dispatch("loaded", request.error == null ? request.texture : null);
    }
}
