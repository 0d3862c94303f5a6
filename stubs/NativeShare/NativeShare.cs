// Stand-in for the NativeShare plugin (global NativeShare): nothing leaves the game; the shared image is kept.
using UnityEngine;

public static class NativeShare
{
    public static Texture2D LastTexture { get; private set; }

    static NativeShare() { Engine.OnReset += () => LastTexture = null; }

    public static void ShareTexture(Texture2D texture, string text)
    {
        LastTexture = texture;
        Debug.Log("NativeShare: " + (texture != null ? texture.name : "no image") + " " + text);
    }
}
