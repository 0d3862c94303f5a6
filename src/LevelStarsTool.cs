/*
 * Shows a star rating on this object's children, each of which needs an Image. ChangeStarColor
 * tints the first _count children with _color and resets the rest to white. SetImageSprite gives
 * the first _count children spriteArray[_index] and the rest spriteArray[0]. Example: with three
 * stars and _count 2, only the third keeps the default look.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelStarsTool : MonoBehaviour
{
    //小章节星星
    public Sprite[] spriteArray;             //小章节关卡星星
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// 改变星星星级数
    /// </summary>
    public void ChangeStarColor(int _count, Color _color)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            if (i < _count)
            {
                transform.GetChild(i).GetComponent<Image>().color = _color;
            }
            else
            {
                transform.GetChild(i).GetComponent<Image>().color = Color.white;

            }
        }
    }
    /// <summary>
    /// 改变星星样式
    /// </summary>
    public void SetImageSprite(int _index,int _count)
    {
        for(int i = 0;i< transform.childCount; i++)
        {
            if(i< _count)
            {
                transform.GetChild(i).GetComponent<Image>().sprite = spriteArray[_index];
            }
            else
            {
                transform.GetChild(i).GetComponent<Image>().sprite = spriteArray[0];
            }
        }
    }
}
