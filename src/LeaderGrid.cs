/*
 * Shows a four-tab online leaderboard in an NGUI scroll view, caching each fetched board per tab
 * and per view. A tab click or the view toggle goes through prepare, which either takes the board
 * from BoardContainer or starts the GetRank coroutine to request it from the server. Both paths
 * end in loadGrid, which rebuilds the grid with one LeaderNode row per entry. The static
 * currentTag and queryType hold the selection and are checked again when a reply arrives.
 * onMyRankingBtn flips the view and, when the player is already in the shown list, springs the
 * panel to their row instead of querying.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LeaderGrid : MonoBehaviour {

    /// <summary>
    /// Query type codes sent to the server as querytype and used as the second key of
    /// BoardContainer; any value other than QUERYTOP100 is treated as the player-rank view.
    /// </summary>
    private const int QUERYTOP100 = 1;
    private const int QUERYMYRANK = 2;
    /// <summary>
    /// Server column names indexed by tab number, so their order must match the tags 0 to 3 used by
    /// BoardContainer and the tag handlers.
    /// </summary>
    string[] queryText = { "carwreck",
                           "meter",
                           "dailypoint",
                           "point"};

    /// <summary>
    /// Two caption objects for the view toggle: index 0 is shown in the player-rank view and index
    /// 1 in the top-100 view.
    /// </summary>
    public GameObject[] toggleBtnTexts;

    public UIButton[] tagButtons;
    public UILabel[] tagLabels;
    /// <summary>
    /// Static, so the selected tab outlives this component; -1 means no tab is chosen, which Awake
    /// restores so that onEnterLeaderboard opens the first tab.
    /// </summary>
    public static int currentTag = -1;

    /// <summary>
    /// Also static but never reset in Awake, so the last chosen view is kept when the leaderboard
    /// is opened again.
    /// </summary>
    public static int queryType = QUERYTOP100;
    /// <summary>
    /// The list currently drawn in the grid; scrollToPlayer and onMyRankingBtn read it.
    /// </summary>
    List<LeaderBoardEntries> currentEntries;

    public GameObject Container;
    public UIGrid grid;
    public UIScrollView scrollview;
    public UIScrollBar bar;

    bool isLoadingLeaderboard = false;
    BoardContainer boardContainer;

    /// <summary>
    /// Panel clip offset taken right after the grid is rebuilt, used as the top reference when
    /// springing to a row.
    /// </summary>
    float initOffsetY;
    int scrollviewWidth = 900;

    public class LeaderBoardEntries
    {
        public string username;
        public string score;
        public string rank;
        
        public LeaderBoardEntries(string _username, string _score, string _rank)
        {
            this.username = _username;
            this.score = _score;
            this.rank = _rank;
        }
    }

    /// <summary>
    /// Cache of eight boards, one per tab and view; a null slot means not fetched yet, which makes
    /// prepare query the server.
    /// </summary>
    public class BoardContainer
    {
        List<LeaderGrid.LeaderBoardEntries> wreck_myrank;
        List<LeaderGrid.LeaderBoardEntries> wreck_top;

        List<LeaderGrid.LeaderBoardEntries> distance_myrank;
        List<LeaderGrid.LeaderBoardEntries> distance_top;
        
        List<LeaderGrid.LeaderBoardEntries> daily_myrank;
        List<LeaderGrid.LeaderBoardEntries> daily_top;

        List<LeaderGrid.LeaderBoardEntries> career_myrank;
        List<LeaderGrid.LeaderBoardEntries> career_top;

        /// <summary>
        /// Tags outside 0 to 3 give null in either view.
        /// </summary>
        public List<LeaderBoardEntries> getBoard(int tag, int type)
        {
            if(type == QUERYTOP100)
            {
                switch (tag)
                {
                    case 0://carwreck
                        return this.wreck_top;
                    case 1://distance
                        return this.distance_top;
                    case 2://daily score
                        return this.daily_top;
                    case 3://career score
                        return this.career_top;
                    default:
                        return null;
                }
            }
            else
            {
                switch (tag)
                {
                    case 0://carwreck
                        return this.wreck_myrank;
                    case 1://distance
                        return this.distance_myrank;
                    case 2://daily score
                        return this.daily_myrank;
                    case 3://career score
                        return this.career_myrank;
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// Tags outside 0 to 3 are ignored; an empty list still counts as cached, since only null
        /// triggers a fetch.
        /// </summary>
        public void setBoard(int tag, int type, List<LeaderBoardEntries> board)
        {
            if (type == QUERYTOP100)
            {
                switch (tag)
                {
                    case 0://carwreck
                        this.wreck_top = board;
                        break;
                    case 1://distance
                        this.distance_top = board;
                        break;
                    case 2://daily score
                        this.daily_top = board;
                        break;
                    case 3://career score
                        this.career_top = board;
                        break;
                }
            }
            else
            {
                switch (tag)
                {
                    case 0://carwreck
                        this.wreck_myrank = board;
                        break;
                    case 1://distance
                        this.distance_myrank = board;
                        break;
                    case 2://daily score
                        this.daily_myrank = board;
                        break;
                    case 3://career score
                        this.career_myrank = board;
                        break;
                }
            }
        }
    }

    void Awake()
    {
        currentTag = -1;
        if (this.boardContainer == null)
        {
            this.boardContainer = new BoardContainer();
        }
    }

    public void onEnterLeaderboard()
    {
        if (this.boardContainer == null)
        {
            this.boardContainer = new BoardContainer();
        }
        
        // Only the first entry picks a tab; later entries keep the tab and view that were left
        // showing.
        if(LeaderGrid.currentTag == -1)
            this.onCarwreckTag();
    }

    #region tagControl
    public void onCarwreckTag()
    {
        // Clicking the tab already shown does nothing, so there is no reload or re-query.
        if (currentTag != 0)
        {
            currentTag = 0;
            this.prepare();
        }
    }
    public void onDistanceTag()
    {
        if (currentTag != 1)
        {
            currentTag = 1;
            this.prepare();
        }
    }

    public void onOnlineDailyTag()
    {
        if (currentTag != 2)
        {
            currentTag = 2;
            this.prepare();
        }
    }
    public void onOnlineCareerTag()
    {
        if (currentTag != 3)
        {
            currentTag = 3;
            this.prepare();
        }
    }
    #endregion

    void prepare()
    {
        // On a cache miss the grid keeps its old rows until GetRank's reply arrives; the request
        // asks for ranks starting at 1 with a range of 100.
        this.currentEntries = boardContainer.getBoard(currentTag, queryType);
        if (this.currentEntries == null)
        {
            StartCoroutine(GetRank(queryText[currentTag], queryType , 1,100));
        }
        else
        {
            loadGrid(this.currentEntries);
        }
        // The tab highlight and toggle captions change at once, not when the reply comes in.
        changeTagStates(currentTag);
        if (queryType == QUERYTOP100)
        {
            this.toggleBtnTexts[0].SetActive(false);
            this.toggleBtnTexts[1].SetActive(true);
        }
        else
        {
            this.toggleBtnTexts[0].SetActive(true);
            this.toggleBtnTexts[1].SetActive(false);
        }
    }

    void changeTagStates(int tagPressed)
    {
        // Every tab is greyed and stacked at depth 3 - i, so four tabs get depths 3, 2, 1, 0 and
        // left tabs overlap right ones; the pressed tab is then whitened and raised to 3.
        // tagButtons and tagLabels must be the same length.
        for (int i = 0; i < this.tagButtons.Length; i++)
        {
            this.tagButtons[i].defaultColor = Color.gray;
            this.tagLabels[i].color = Color.gray;
            this.tagButtons[i].GetComponent<UISprite>().depth = 3 - i;
        }

        this.tagButtons[tagPressed].defaultColor = Color.white;
        this.tagButtons[tagPressed].GetComponent<UISprite>().depth = 3;
        this.tagLabels[tagPressed].color = Color.white;
    }

    public void onMyRankingBtn()
    {
        queryType = queryType == QUERYTOP100 ? QUERYMYRANK : QUERYTOP100;
        if (queryType == QUERYTOP100)
        {
            this.toggleBtnTexts[0].SetActive(false);
            this.toggleBtnTexts[1].SetActive(true);
            prepare();
        }
        else  // begins to "show player rank"
        {
            this.toggleBtnTexts[0].SetActive(true);
            this.toggleBtnTexts[1].SetActive(false);

            int cursorPos = -1;
            // Searches the shown list for the player's name; with duplicates the last match wins,
            // and a null list leaves cursorPos at -1.
            for (int i = 0; this.currentEntries != null && i < this.currentEntries.Count; i++)
            {
                if (this.currentEntries[i].username.Equals(UserInfo.username))
                {
                    cursorPos = i;
                }
            }
	  
            if( cursorPos == -1 ) // player not on the list, re-query
            {    
                // prepare now looks up the player-rank board for the current tab and fetches it if
                // not cached.
                prepare();
            }
	    else // player already on the list, move the scrool view
            {
                Debug.Log("already on the list");
                // Only the panel moves; currentEntries stays the top-100 list.
                scrollToPlayer(cursorPos);
            }
        }
    }

    void scrollToPlayer(int cursorPos)
    {
        // With panel height 500, cellHeight 100 and 100 entries, HIGHEST is 10000 and highest
        // 9500. Row 3 (pos 300) lies in the first screen and springs back to initOffsetY; row 96
        // (pos 9600) springs to initOffsetY - 9500; row 40 springs to initOffsetY - 4000, since
        // highest * (pos / highest) equals pos. Each branch springs this object's parent at
        // strength 13.
        float visibleRange = this.scrollview.GetComponent<UIPanel>().height;
        float HIGHEST = this.grid.cellHeight * this.currentEntries.Count;
        float LOWEST = visibleRange;
        float highest = HIGHEST - visibleRange;
        float pos = cursorPos * this.grid.cellHeight;
        
        if (pos <= LOWEST)
        {
            float y = this.initOffsetY;
            Debug.Log("spring to begin " + y);
            SpringPanel.Begin(this.transform.parent.gameObject, new Vector3(0, -y), 13f);
        }
        else if (pos >= highest)
        {
            float y = this.initOffsetY - highest;
            Debug.Log("spring to end " + y);
            SpringPanel.Begin(this.transform.parent.gameObject, new Vector3(0, -y), 13f);
        }
        else
        {
            float y = this.initOffsetY - highest * (pos / highest);
            Debug.Log("spring to center " + y);
            SpringPanel.Begin(this.transform.parent.gameObject, new Vector3(0, -y), 13f);
        }
    }

    void loadGrid(List<LeaderBoardEntries> entries)
    {
        // Rows are sized to the panel's current width, which addItemToGrid passes to each
        // LeaderNode.
        scrollviewWidth = (int)scrollview.GetComponent<UIPanel>().width;
        int oldSize = this.grid.GetChildList().size;
        if (this.grid.GetChildList().size > 0)
        {
           // Unity's Destroy takes effect at the end of the frame, so the old children still exist
           // while the new rows are added.
           foreach (Transform child in this.grid.GetChildList())
           {
              Destroy(child.gameObject);
           }
        }
        // Walks the entries from last to first, handing each to addItemToGrid.
        for (int i = entries.Count - 1; i >= 0; i--)
        {
            addItemToGrid(entries[i]);
        }
        this.grid.Reposition();
        scrollview.UpdatePosition();
        scrollview.ResetPosition();
        // Read after ResetPosition so it holds the scroll view's start position.
        initOffsetY  = scrollview.GetComponent<UIPanel>().clipOffset.y;
        Debug.Log("init offset" + initOffsetY);
    }

    void addItemToGrid(LeaderBoardEntries entry)
    {
        // Each row is a copy of the Container prefab, which must carry a LeaderNode component.
        GameObject go = (GameObject)MonoBehaviour.Instantiate(Container);
        go.GetComponent<LeaderNode>().setItem( entry.username,entry.rank, entry.score, scrollviewWidth);

        this.grid.AddChild(go.transform, 0);
        // Scale is set back to one after the row is parented under the grid.
        go.transform.localScale = Vector3.one;
    }

    IEnumerator GetRank(string column,int  qType, int minRank, int range, UILabel outPut=null)
    {
        // The reply belongs to the tab asked for, whichever tab is showing when it arrives.
        int tag = currentTag;
        // Username and password are URL-escaped before going into the hash input and the query
        // string; the raw password also goes in a form field, and giving WWW a form makes the
        // request a POST.
        string escapedUsername = WWW.EscapeURL(UserInfo.username);
        string escapedPassword = WWW.EscapeURL(UserInfo.password);
        string hash = MD5.Md5Sum(escapedUsername + escapedPassword + Queries.getSecretKey());

        string post_url = Queries.QAddress + "username=" + escapedUsername +
            "&hash=" + hash +
            "&column=" + column + "&id=" + UserInfo.userid +
            "&querytype=" + qType + "&rankmin=" + minRank + "&range=" + range;
        WWWForm form = new WWWForm();
        form.AddField("password", UserInfo.password);
        WWW hs_post = new WWW(post_url, form);
        yield return hs_post;

        List<LeaderBoardEntries> entries = new List<LeaderBoardEntries>();
        Debug.Log(hs_post.text);
        // Records are separated by "..." and fields by commas as rank,score,username;
        // "1,500,alpha...2,450,beta" gives two entries, and a record with another field count or a
        // non-integer rank is dropped.
        string[] content = hs_post.text.Split(new string[] { "..." }, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i=0;i<content.Length;i++)
        {
            string[] nodeDetail = content[i].Split(',');
            if (nodeDetail.Length == 3)
            {
                int currentRank;
                if (int.TryParse(nodeDetail[0], out currentRank))
                {
                    // The constructor takes username, score, rank, the reverse of the field order
                    // in the reply.
                    entries.Add(new LeaderBoardEntries(nodeDetail[2], nodeDetail[1], nodeDetail[0]));
                }
            }
        }
        
        // A failed request is not kept, so the board is asked for again.
        if (hs_post.error == null)
            this.boardContainer.setBoard(tag, qType, entries);
        // If the user switched tab or view while waiting, the reply is not drawn.
        if (tag == currentTag && qType == queryType)
        {
            this.currentEntries = entries;
            loadGrid(entries);
        }

        Debug.Log(entries.Count);
    }
}
