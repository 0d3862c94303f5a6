/*
 * Fills a Text component at Start from the serialized title and content pairs. Each pair gets a
 * line break, a size-47 rich-text title, a blank line and its body.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class PrivacyPolicyText : MonoBehaviour
{
    public List<PrivacyPolicyContent> contents;

    Text labContent;
    // Start is called before the first frame update
    void Start()
    {
        // This script must sit on the same object as a Text, and the size tag renders only if that
        // Text has rich text enabled.
        labContent = gameObject.GetComponent<Text>();
        doWork();
    }

    //拼接隐私政策内容
    private void doWork()
    {

        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        for (int i = 0; i < contents.Count; i ++)
        {
            sb.Append("\r\n");
            sb.Append("<size=47>" + contents[i].title + "</size>");
            sb.Append("\r\n");
            sb.Append("\r\n");
            sb.Append(contents[i].content);
            sb.Append("\r\n");
        }
        labContent.text = sb.ToString();
    }

    [Serializable]
    public class PrivacyPolicyContent
    {
        public string title;
        public string content;
    }
}
