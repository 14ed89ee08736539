// Stand-in for the Facebook sample's GraphUtil helper: picture url lookup, a blank picture, sprite creation.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class GraphUtil
{
    private const int PictureSize = 130;

    /// <summary>picture.data.url of a Graph answer, or null (the sign-in stand-in never sends one).</summary>
    public static string DeserializePictureURL(IDictionary<string, object> result)
    {
        IDictionary<string, object> picture, data;
        string url;
        if (Facebook.Unity.Utilities.TryGetValue(result, "picture", out picture)
            && Facebook.Unity.Utilities.TryGetValue(picture, "data", out data)
            && Facebook.Unity.Utilities.TryGetValue(data, "url", out url))
        {
            return url;
        }
        return null;
    }

    /// <summary>Yields once, then hands a blank texture (nothing is downloaded).</summary>
    public static IEnumerator LoadImgEnumerator(string imgURL, Action<Texture2D> callback)
    {
        yield return null;
        if (callback != null) callback(new Texture2D(PictureSize, PictureSize));
    }

    public static Sprite CreateSprite(Texture2D texture, float pixelsPerUnit)
    {
        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), pixelsPerUnit);
    }
}
