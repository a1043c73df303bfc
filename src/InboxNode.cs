/*
 * Shows one inbox message in upper case, with a "new" sprite only when the message is unread. A
 * click opens the reply panel addressed to its sender.
 */
using UnityEngine;

public class InboxNode : MonoBehaviour {
    private string username;
    public UILabel nameTag;
    public UILabel contentTag;
    public UILabel dateTag;
    private bool isRead;

    public UISprite spriteNew;

    public void setInboxNode(string _name, string _content, string _date, bool _isRead)
    {
        username = _name;
        // _name and _content must not be null, because ToUpper is called on them.
        nameTag.text = username.ToUpper();
        contentTag.text = _content.ToUpper();
        dateTag.text = _date;
        isRead = _isRead;

        if (isRead)
        {
            spriteNew.gameObject.SetActive(false);
        }
        else
        {
            spriteNew.gameObject.SetActive(true);
        }
    }

    public void onMsgBtnClick()
    {
        ReplyPan.instance.onEnter(username, "REPLY");
    }
}
