/*
 * Keeps the player's inbox as parallel lists, loads it from saved data or seeds it with a welcome
 * message, and fills an NGUI grid with one node per message. loadInbox must run before loadGrid,
 * because loadGrid does nothing while the inbox is null. checkForMessage and addNewMessage load
 * the inbox on demand. Server messages are fetched with a hashed username query, parsed into
 * records, appended as unread and saved. The newMSG badge is shown whenever unread messages exist
 * or arrive, and saveReadMsgState hides it after marking every message read.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class InboxGrid : MonoBehaviour {
    /// <summary>
    /// Base query address, to which the username and hash parameters are appended.
    /// </summary>
    private const string sendAddress = "http://www.zenvatro.example//rushhour/getMsg.php?";

    //InboxContents
    private InboxContents inboxContent;
    /// <summary>
    /// Four lists indexed together: entry i of sender, content, date and isread describes one
    /// message, so every add must append to all four.
    /// </summary>
    public class InboxContents
    {
        public List<string> sender;
        public List<string> content;
        public List<string> date;

        public List<bool> isread;

        public InboxContents(List<string> _sender, List<string> _content, List<string> _date, List<bool> _isread)
        {
            sender = _sender;
            content = _content;
            date = _date;
            isread = _isread;
        }

        public void addNewMsg(Message msg)
        {
            sender.Add(msg.sender);
            content.Add(msg.content);
            date.Add(msg.date);

            // New messages always start unread.
            isread.Add(false);
        }
    }

    //new MSG
    public UISprite newMSG;

    public void loadInbox()
    {
        inboxContent = SaveDataManager.getInboxConents();

		// With no saved inbox, a single unread welcome message is created in memory. It is written
		// to storage only when a later call saves the inbox.
		if (inboxContent == null) {
			List<string> _sender = new List<string>();
           	_sender.Add ("SYSTEM");

		    List<string> _content = new List<string>();
			_content.Add ("THANK YOU FOR DOWNLOADING RUSH HOUR ASSAULT, PLEASE ENJOY THE GAME.");

		    List<string> _date = new List<string>();
            // Concatenating with an empty string turns today's midnight DateTime into its
            // culture-formatted text, time included.
            _date.Add(System.DateTime.Today.Date + "");

            List<bool> _isread = new List<bool>();
            _isread.Add(false);

			inboxContent = new InboxContents (_sender, _content, _date, _isread);

            newMSG.gameObject.SetActive(true);
		} else {
            // The badge is shown as soon as one unread entry is found. It is never hidden here.
            foreach (bool isread in inboxContent.isread)
            {
                if (!isread)
                {
                    newMSG.gameObject.SetActive(true);
                    break;
                }
            }
        }
    }

    //GRID
	public UnityEngine.GameObject Container;
	public UIGrid grid;
	public UIScrollView scrollview;
	public UIScrollBar bar;

    public void loadGrid()
    {
		if (inboxContent == null)
						return;

        // Old nodes are destroyed before the grid is refilled.
        removeGridChildren();

        List<Message> readMSGs = new List<Message>();
        List<Message> unReadMSGs = new List<Message>();

		// Walking from the last index to the first puts the newest messages first within each
		// group.
		for (int i =inboxContent.sender.Count - 1; i >= 0; i--) {
            if (inboxContent.isread[i])
            {
                readMSGs.Add(new Message(inboxContent.sender[i], inboxContent.content[i], inboxContent.date[i]));
            }
            else
            {
                unReadMSGs.Add(new Message(inboxContent.sender[i], inboxContent.content[i], inboxContent.date[i]));
            }
		}

        // Unread messages are added before read ones. For example, a stored order of [A read, B
        // unread, C read] is shown as B, C, A.
        foreach (Message m in unReadMSGs)
        {
            addMSGToGrid(m.sender, m.content, m.date, false);
        }

        foreach (Message m in readMSGs)
        {
            addMSGToGrid(m.sender, m.content, m.date, true);
        }


        scrollview.UpdatePosition();
        // Resets the scrollbar to its start.
        bar.value = 0.0f;
    }

	private void addMSGToGrid(string name, string content, string date, bool isread) {
        GameObject child = (GameObject)Instantiate(Container);
		grid.AddChild(child.transform);
        // The Container prefab must carry an InboxNode component.
        child.GetComponent<InboxNode>().setInboxNode(name, content, date, isread);

        // Scale is forced back to one after parenting.
        child.transform.localScale = Vector3.one;
	}

    //===========================inbox query
    public IEnumerator checkForMessage(string username)
    {
        // Makes sure an inbox exists to append to.
        if (inboxContent == null)
            loadInbox();

		string escapsedUsername = WWW.EscapeURL(username);

        // The hash covers the escaped username followed by the value from Queries.getSecretKey(),
        // so it matches the escaped name that is sent.
        string hash = MD5.Md5Sum(escapsedUsername + Queries.getSecretKey());
		string post_url = sendAddress + "username=" + escapsedUsername + "&hash=" + hash;

        // Post the URL to the site and create a download object to get the result.
		WWW hs_post = new WWW(post_url);
        
        yield return hs_post; // Wait until the download is done

        // The response is split into records on one delimiter, and each record into fields on
        // another. Empty pieces are dropped.
        string[] rawMsgs = hs_post.text.Split(new string[]{"tAgM"}, System.StringSplitOptions.RemoveEmptyEntries);

        List<Message> listMsg = new List<Message>();

        foreach (string raw in rawMsgs)
        {
            string[] dividedRaw = raw.Split(new string[]{"TaGp"}, System.StringSplitOptions.RemoveEmptyEntries);
            
            // Records with fewer than four fields are skipped. Field 3 is the sender, field 1 the
            // content and field 2 the date, and field 0 is not read.
            if (dividedRaw.Length >= 4)
            {
                listMsg.Add(new Message(dividedRaw[3], dividedRaw[1], dividedRaw[2]));
            }
        }

        if (listMsg.Count > 0)
        {
            newMSG.gameObject.SetActive(true);
            // Example: two records give "YOU HAVE RECEIVED 2 NEW MESSAGES", while one record gives
            // the text without the trailing S.
            TutorialManager.instance.onErrorMessage("YOU HAVE RECEIVED " + listMsg.Count + " NEW MESSAGE" + (listMsg.Count > 1 ? "S" : ""));

            if (inboxContent != null)
            {
                foreach (Message m in listMsg)
                {
                    inboxContent.addNewMsg(m);
                }
                // Saved once, after all new messages are appended.
                SaveDataManager.saveInbox(inboxContent);
            }
        }
    }

    public void addNewMessage(string from, string content)
    {
        newMSG.gameObject.SetActive(true);
        TutorialManager.instance.onErrorMessage("YOU HAVE RECEIVED A NEW MESSAGE.");

        // A local message is dated today. Both branches append and save; the second one first
        // creates or loads the inbox.
        if (inboxContent != null)
        {
            inboxContent.addNewMsg(new Message(from, content, System.DateTime.Today.Date + ""));
            SaveDataManager.saveInbox(inboxContent);
        }
        else
        {
            loadInbox();
            inboxContent.addNewMsg(new Message(from, content, System.DateTime.Today.Date + ""));
            SaveDataManager.saveInbox(inboxContent);
        }
    }

    //================ED
    private void removeGridChildren()
    {
        if (grid != null)
        {
            BetterList<Transform> childs = grid.GetChildList();
            for (int i = 0; i < childs.size; i++)
            {
                Destroy(childs[i].gameObject);
            }
        }
    }

	/// <summary>
	/// A plain holder for one message's sender, content and date. It carries rows between the
	/// server parse, the inbox lists and the grid.
	/// </summary>
	public class Message{
		public string content;
		public string sender;
        public string date;
		
		public Message(string _sender,string _content, string _date){
			sender = _sender;	
			content = _content;
            date = _date;
		}
	}

    public void saveReadMsgState()
    {
        if (inboxContent != null)
        {
            // Every entry is marked read before saving.
            for(int i=0; i<inboxContent.isread.Count;i++)
            {
                inboxContent.isread[i] = true;
            }

            SaveDataManager.saveInbox(inboxContent);
        }

        // The badge is hidden even when no inbox was loaded.
        newMSG.gameObject.SetActive(false);    
    }
}
