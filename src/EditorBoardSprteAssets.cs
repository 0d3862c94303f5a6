/*
 * Asset, creatable from the Create menu, holding two lists of named sprites; the BoardSprite
 * constructor copies the name from the sprite itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "BoardSpriteAssets")]
public class EditorBoardSprteAssets: ScriptableObject {

	public List<BoardSprite> boardSprites;
    public List<BoardSprite> boardBigSprites;

    [Serializable]
    public class BoardSprite {
        public string name;
        public Sprite sprite;

        public BoardSprite(Sprite sprite)
        {
            name = sprite.name;
            this.sprite = sprite;
        }
    }

}
