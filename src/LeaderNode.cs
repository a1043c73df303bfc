/*
 * Fills one leaderboard row: sets its width to the scroll view width, shows the rank, name and
 * score, and picks the rank display from the rank number.
 */
using UnityEngine;

public class LeaderNode : MonoBehaviour {

    public UISprite[] crowns;

    public UILabel label_rank;
    public UILabel label_rank2;
    public UILabel label_name;
    public UILabel label_score;

    public void setItem(string _username, string rank, string score, int widgetLength)
    {
        this.GetComponent<UIWidget>().width = widgetLength;
        // The rank must be an integer string; GetRank only passes ranks that parsed.
        int rankNumber = int.Parse(rank);
        // Ranks 1 to 3 turn on crown 0 to 2 and leave both rank labels as they are; ranks 4 to 20
        // show label_rank, and above 20, e.g. 21, label_rank is hidden and label_rank2's parent is
        // shown.
        if (rankNumber <= 3)
        {
            this.crowns[rankNumber - 1].gameObject.SetActive(true);
        }
        else
        {
            if (rankNumber > 20)
            {
                this.label_rank.gameObject.SetActive(false);
                this.label_rank2.transform.parent.gameObject.SetActive(true);
            }
            else
            {
                this.label_rank.gameObject.SetActive(true);
                this.label_rank2.transform.parent.gameObject.SetActive(false);
            }
        }
        // Both labels get the text, whichever one is visible.
        this.label_rank.text = rank;
        this.label_rank2.text = rank;
        this.label_name.text = _username;
        this.label_score.text = score;
    }
}
