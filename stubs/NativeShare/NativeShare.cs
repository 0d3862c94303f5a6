// Stand-in for the NativeShare plugin (global NativeShare): nothing leaves the game; the share is recorded.
using UnityEngine;

public static class NativeShare
{
    public static Texture2D LastTexture { get; private set; }
    public static string LastText { get; private set; }
    public static int Shares { get; private set; }

    static NativeShare() { Engine.OnReset += () => { LastTexture = null; LastText = null; Shares = 0; }; }

    public static void ShareTexture(Texture2D texture, string text)
    {
        LastTexture = texture;
        LastText = text;
        Shares++;
        Debug.Log("NativeShare: " + (texture != null ? texture.name : "no image") + " " + text);
    }
}
