// Stand-in for the UniPasteBoard plugin (global UniPasteBoard): the clipboard is a string kept in the game.
using UnityEngine;

public static class UniPasteBoard
{
    private static string clipboard = "";

    static UniPasteBoard() { Engine.OnReset += () => clipboard = ""; }

    public static void SetClipBoardString(string text) => clipboard = text ?? "";
    public static string GetClipBoardString() => clipboard;
}
