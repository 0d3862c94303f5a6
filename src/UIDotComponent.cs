/*
 * One page dot: a chapter that is not bought shows the lock sprite at native size, otherwise the
 * dot sprite at 12×12. SetAlpha changes only its alpha.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDotComponent : MonoBehaviour
{

    public Sprite DotSprite;
    public Sprite LockSprite;
    bool isLock;
    public Image SpriteImage;

    public void SetImage(bool isPurchased)
    {
        if (!isPurchased)
        {
            SpriteImage.sprite = LockSprite;
            SpriteImage.SetNativeSize();
        }
        else
        {
            SpriteImage.sprite = DotSprite;
            SpriteImage.rectTransform.sizeDelta = new Vector2(12, 12);
        }
    }

    public void SetAlpha(float alpha)
    {
        Color c = SpriteImage.color;
        // Colour is kept, and only alpha is replaced.
        SpriteImage.color = new Color(c.r, c.g, c.b, alpha);
    }

}
