/*
 * Runs the multiplayer results screen. animateScore works out the kill, damage and prize totals
 * and turns on counting, and FixedUpdate then raises the three labels toward those totals. When
 * the counted sum reaches its target, the sound stops and onRankEnter shows the finishing-position
 * letter. onEnter turns the player's position into daily points and a win or loss, saves them, and
 * starts a coroutine chain that posts the score and then fetches a rank into labelDailyRank. The
 * other enter methods each show one label and replay its tweens; onExit goes back to the
 * single-player pane or the bet menu.
 */
using UnityEngine;
using System.Collections;
using System;

public class MultiplayerFinish : MonoBehaviour {

    /// <summary>
    /// Static inputs to animateScore: each kill is worth 10000 CP and each damage point 50 CP,
    /// before the car buff.
    /// </summary>
    public static int PlayerKilled = 2;
    public static int DamageDealt = 100;

    public SinglePlayerPane singleplayer;
    public MultiplayerPan multiplayer;

    private int totalCpEarned;
    public UILabel labelDamageCause, labelPlayerKill, labelPrizeMoney;
    public UILabel labelLapResult, labelDailyRank, labelTotalCPEarned;
    public UIWidget rankLetters;

    public UISprite[] listRankLetters;
    /// <summary>
    /// Zero-based finishing position. It selects the rank letter in onRankEnter and the points
    /// table in onEnter.
    /// </summary>
    public static int PlayerRank;

    /// <summary>
    /// Counting state. animateScore is the only place that sets countingDamage to true, and it
    /// creates both arrays first, so FixedUpdate never reads them before they exist.
    /// </summary>
    bool countingDamage;
    int[] scoreTotal;
    int[] scoreCurrent;
    /// <summary>
    /// sumScoreCurrent is reset in animateScore but not read here; the running sum lives in the
    /// local scoreCalc instead.
    /// </summary>
    int sumScoreTotal, sumScoreCurrent;

    ParticleSystem letterParticle;


	
	/// <summary>
	/// Each fixed step raises every column by 341 and clamps it at its total. For example, a kill
	/// total of 20000 takes 59 steps, the last one clamped from 20119.
	/// </summary>
	void FixedUpdate () {
	    if(countingDamage)
        {
            // Starts the counting sound only if it is not already playing, so the loop is not
            // restarted on every step.
            if(!UISfx.instance.isPlayingNumCounting())
            {
                UISfx.instance.playNumberCounting();
            }

            int scoreCalc = 0;
            for(int i = 0; i< scoreCurrent.Length; i++)
            {
                scoreCurrent[i]+=341;
                if(scoreCurrent[i]>= scoreTotal[i] )
                {
                    scoreCurrent[i] = scoreTotal[i];
                }
                // With a diamond bet, column 2 counts diamonds, not CP, and is left out of the
                // sum. sumScoreTotal leaves it out too, so only the kill and damage columns decide
                // when counting ends.
                if(RaceInfo.betDiamond!=0 && i==2 )
                {
                }
                else
                {
                    scoreCalc +=scoreCurrent[i];
                }
            }

            labelPlayerKill.text = CpDisplay.getNumberWithCommas(scoreCurrent[0])+ "CP";
            labelDamageCause.text = CpDisplay.getNumberWithCommas(scoreCurrent[1]) +"CP";
            if(RaceInfo.betDiamond==0)
            {
                labelPrizeMoney.text = CpDisplay.getNumberWithCommas(scoreCurrent[2]) + "CP";
            }
            else
            {
                labelPrizeMoney.text = CpDisplay.getNumberWithCommas(scoreCurrent[2]) +" DIAMOND";
            }

            totalCpEarned = scoreCalc;
            // The running sum is compared with the target total. Reaching it ends counting for
            // good, stops the sound, and reveals the rank letter exactly once.
            if (scoreCalc >= sumScoreTotal)
            {
                countingDamage = false;
                UISfx.instance.stopNumberCounting();
                onRankEnter();

            }
            
        }

        // Written on every step, even when not counting, so a value passed to setTotalCpEarned
        // shows on the next fixed update.
        labelTotalCPEarned.text = "CP EARNED: " + CpDisplay.getNumberWithCommas(totalCpEarned);
	}

    /// <summary>
    /// Sets the figure shown on the total label. A later counting pass overwrites it with the
    /// running sum.
    /// </summary>
    public void setTotalCpEarned(int total)
    {
        this.totalCpEarned = total;
    }


    /// <summary>
    /// Hides every rank letter and then shows only the one for PlayerRank. A rank past the end of
    /// the list uses the last letter; for example, rank 6 with five letters shows index 4. If the
    /// chosen letter has a child, that child's ParticleSystem is kept for onRankEnterFinished.
    /// </summary>
    public void onRankEnter()
    {
        rankLetters.gameObject.SetActive(true);
        rankLetters.alpha = 0f;
        foreach (var item in listRankLetters)
        {
            item.gameObject.SetActive(false);
        }
        if (MultiplayerFinish.PlayerRank < listRankLetters.Length)
        {
            listRankLetters[PlayerRank].gameObject.SetActive(true);
            if(listRankLetters[PlayerRank].transform.childCount>0)
            letterParticle = listRankLetters[PlayerRank].transform.GetChild(0).GetComponent<ParticleSystem>();
        }
        else
        {
            listRankLetters[listRankLetters.Length - 1].gameObject.SetActive(true); 
            
                if (listRankLetters[listRankLetters.Length - 1].transform.childCount > 0)
                letterParticle = listRankLetters[listRankLetters.Length - 1].transform.GetChild(0).GetComponent<ParticleSystem>();
        }
        // Resetting both tweens before playing lets the letter fade and scale in from the start
        // each time the screen is shown.
        TweenAlpha alpha = rankLetters.GetComponent<TweenAlpha>();
        TweenScale scale = rankLetters.GetComponent<TweenScale>();
        alpha.ResetToBeginning();
        alpha.PlayForward();
        scale.ResetToBeginning();
        scale.PlayForward();
    }
    /// <summary>
    /// Plays the particle stored by onRankEnter. It does nothing if no particle was found.
    /// </summary>
    public void onRankEnterFinished()
    {
        if (letterParticle != null)
            letterParticle.Play();
    }

    /// <summary>
    /// Shows the daily-rank label starting fully transparent and replays its fade and scale tweens
    /// from the beginning.
    /// </summary>
    public void onEnterDailyRank()
    {
        
        labelDailyRank.gameObject.SetActive(true);
        labelDailyRank.alpha = 0f;
        TweenAlpha alpha = labelDailyRank.GetComponent<TweenAlpha>();
        TweenScale scale = labelDailyRank.GetComponent<TweenScale>();
        alpha.ResetToBeginning();
        alpha.PlayForward();
        scale.ResetToBeginning();
        scale.PlayForward();

    }

    /// <summary>
    /// Shows the race time as the lap result, starting fully transparent, and replays its tweens
    /// from the beginning.
    /// </summary>
    public void onEnterLapseResult()
    {
        labelLapResult.gameObject.SetActive(true);
        labelLapResult.alpha = 0f;

        labelLapResult.text = "LAPSE RESULT  " + CountdownTimer.getFormatedTimeInString(RaceInfo.raceTime);
        // When the next screen value is 6, the time text is replaced by the wrecked message.
        if(NaviInfo.nextScreen == 6)
        {
            labelLapResult.text = "LAPSE RESULT  CAR WRECKED";
        }
        TweenAlpha alpha = labelLapResult.GetComponent<TweenAlpha>();
        TweenScale scale = labelLapResult.GetComponent<TweenScale>();
        alpha.ResetToBeginning();
        alpha.PlayForward();
        scale.ResetToBeginning();
        scale.PlayForward();
    }

    /// <summary>
    /// Turns the finishing position into daily points and one win or loss. It saves them, posts the
    /// score, hides the rank widgets and plays this object's tween forward.
    /// </summary>
    public void onEnter()
    {

        int addDailyPoint = 0;
        //calculate points
        if (RaceInfo.CourseSelected == 1)
        {
            // Course 1 uses a fixed table: positions 0–2 score 5/3/2 and count as wins, and
            // positions 3–4 score 2 and count as losses.
            switch (PlayerRank)
            {
                case 0://first
                    addDailyPoint = 5;
                    RaceInfo.rankedWin++;
                    break;
                case 1://second
                    addDailyPoint = 3;
                    RaceInfo.rankedWin++;
                    break;
                case 2://3rd
                    addDailyPoint = 2;
                    RaceInfo.rankedWin++;
                    break;
                case 3://4th
                    addDailyPoint = 2;
                    RaceInfo.rankedLoss++;
                    break;
                case 4://5th
                    addDailyPoint = 2;
                    RaceInfo.rankedLoss++;
                    break;
            }
        }
        else
        {
            // Other courses score by lobby size: first place always gets 10, second 6, others 4
            // (2-player second place also 4). Wins go to the top two, or the top three in a
            // 5-player race. A position or player count not listed here adds 0 points and changes
            // no tally.
            switch (RaceInfo.totalPlayer)
            {
                case 2:
                    if(PlayerRank==0)
                    {
                        addDailyPoint = 10;
                        RaceInfo.rankedWin++;
                    }
                    else if (PlayerRank == 1)
                    {
                        addDailyPoint = 4;
                        RaceInfo.rankedLoss++;
                    }
                    break;
                case 3:
                    switch (PlayerRank)
                    {
                        case 0:
                            addDailyPoint = 10;
                            RaceInfo.rankedWin++;
                            break;
                        case 1:
                            addDailyPoint = 6;
                            RaceInfo.rankedWin++;
                            break;
                        case 2:
                            addDailyPoint = 4;
                            RaceInfo.rankedLoss++;
                            break;
                       
                    }
                    break;
                case 4:
                    switch (PlayerRank)
                    {
                        case 0:
                            addDailyPoint = 10;
                            RaceInfo.rankedWin++;
                            break;
                        case 1:
                            addDailyPoint = 6;
                            RaceInfo.rankedWin++;
                            break;
                        case 2:
                            addDailyPoint = 4;
                            RaceInfo.rankedLoss++;
                            break;
                        case 3:
                            addDailyPoint = 4;
                            RaceInfo.rankedLoss++;
                            break;
                    }
                    break;
                case 5:
                    switch (PlayerRank)
                    {
                        case 0:
                            addDailyPoint = 10;
                            RaceInfo.rankedWin++;
                            break;
                        case 1:
                            addDailyPoint = 6;
                            RaceInfo.rankedWin++;
                            break;
                        case 2:
                            addDailyPoint = 4;
                            RaceInfo.rankedWin++;
                            break;
                        case 3:
                            addDailyPoint = 4;
                            RaceInfo.rankedLoss++;
                            break;
                        case 4:
                            addDailyPoint = 4;
                            RaceInfo.rankedLoss++;
                            break;
                    }
                    break;
            }
        }

        SaveDataManager.saveWinLossRatio();
        // Loads the stored points before adding, so the new points add to the saved value rather
        // than to whatever is in memory.
        SaveDataManager.loadPlayerPoint();
        RaceInfo.playerPoint+= addDailyPoint;
        SaveDataManager.savePlayerPoint();

        // Posts the car-destroy count, a meter value of 0 and the new points in both point fields.
        // Because the column is "dailypoint", GetRank takes its last branch and shows a daily
        // rank.
        StartCoroutine(PostScoreAndGetRank(Mayham.carDestroyCount,0, addDailyPoint, addDailyPoint, "dailypoint"));

        labelDailyRank.gameObject.SetActive(false);
        rankLetters.gameObject.SetActive(false);

        UIPlayTween playtween = this.GetComponent<UIPlayTween>();
        playtween.playDirection = AnimationOrTween.Direction.Forward;
        playtween.Play(true);
    }

    /// <summary>
    /// Returns to the screen matching the course: course 1 goes to the single-player pane, any
    /// other course to the bet menu. Then it hides this screen.
    /// </summary>
    public void onExit()
    {
        if (RaceInfo.CourseSelected == 1)
        {
            singleplayer.onSinglePlayerEnter();
        }
        else
        {
            multiplayer.onEnterBetMenu();
        }
        this.gameObject.SetActive(false);
    }

    

    /// <summary>
    /// Sets the totals for FixedUpdate to count toward and starts counting. It also passes the full
    /// sum to the CP display's own animation right away.
    /// </summary>
    public void animateScore()
    {
        scoreTotal = new int[3];
        scoreCurrent = new int[3];
        // Selected car index 7 scales every CP amount by 1.25. For example, 2 kills give 2 × 10000
        // × 1.25 = 25000 instead of 20000.
        float buff =(CarInfo.selectedCar==7)?1.25f:1f;
        scoreTotal[0] = (int)(MultiplayerFinish.PlayerKilled * 10000 * buff);
        // Damage CP plus 20 per destroyed car, both scaled. For example, 100 damage and 3 cars
        // with no buff give 5000 + 60 = 5060.
        scoreTotal[1] = (int)(MultiplayerFinish.DamageDealt * 50 * buff + Mayham.carDestroyCount * 20 * buff);
        if(RaceInfo.betDiamond==0)
        {
            scoreTotal[2] = (int)(RaceInfo.CPWON *buff);
            sumScoreTotal = scoreTotal[0] + scoreTotal[1] + scoreTotal[2];
        }
        else
        {
            // The diamond prize is not scaled by the buff and is left out of sumScoreTotal. It is
            // added to the diamond display separately.
            scoreTotal[2] = RaceInfo.DIAMONDWON;
            sumScoreTotal = scoreTotal[0] + scoreTotal[1];
            CpDisplay.current.AddDiamondWithAnimation(RaceInfo.DIAMONDWON);       
        }
        sumScoreCurrent = 0;
        countingDamage = true;   

        CpDisplay.current.AddCpWithAnimation(sumScoreTotal);       
    }

    /// <summary>
    /// Sends the score fields in the query string, with the password in the POST body. Only an
    /// exact "success" reply leads on to GetRank, and any other reply writes the failure text to
    /// the label.
    /// </summary>
    IEnumerator PostScoreAndGetRank(int carwreck, int meter, int dailypoint, int point,string querryColumn)
    {
        labelDailyRank.text = "RETRIEVING ONLINE RANKING DATA...";
        string escapedUsername = WWW.EscapeURL(UserInfo.username);
        string escapedPassword = WWW.EscapeURL(UserInfo.password);
        // The hash is the MD5 of the escaped username, the escaped password and the key, joined in
        // that order; the server is sent this value alongside the username.
        string hash = MD5.Md5Sum(escapedUsername + escapedPassword + Queries.getSecretKey());
        string post_url = Queries.PAddress + "username=" + escapedUsername
                                       + "&hash=" + hash
                                       + "&carwreck=" + carwreck
                                       + "&meter=" + meter
                                       + "&dailypoint=" + dailypoint
                                       + "&point=" + point
                                       + "&id="+UserInfo.userid;
        WWWForm form = new WWWForm();
        form.AddField("password", UserInfo.password);
        WWW hs_post = new WWW(post_url, form);
        yield return hs_post; // Wait until the download is done
        if (hs_post.text.Equals("success"))
        {
            Debug.Log("post success");
            // An empty column name skips the rank lookup after a successful post.
            if (!querryColumn.Equals(string.Empty))
            {
                StartCoroutine(GetRank(querryColumn));
            }
        }
        else
        {
            labelDailyRank.text = "FAILED TO RETRIEVE RANK DATA";
            Debug.Log("FAILED TO POST SCORE, " + hs_post.text);
        }
    }

    /// <summary>
    /// Asks the server for the player's rank in one column and expects a reply of exactly two
    /// integers, rank then record. For example, "12,340" gives rank 12, record 340.
    /// </summary>
    IEnumerator GetRank(string column)
    {
        string onlineRankText = string.Empty;
        string escapedUsername = WWW.EscapeURL(UserInfo.username);
        string escapedPassword = WWW.EscapeURL(UserInfo.password);
        string hash = MD5.Md5Sum(escapedUsername + escapedPassword + Queries.getSecretKey());
        string post_url = Queries.QAddress + "username=" + escapedUsername
                                          + "&hash=" + hash
                                          + "&column=" + column
                                          + "&id=" + UserInfo.userid
                                          + "&querytype=" + 0
                                          + "&rankmin=" + 0
                                          + "&range=" + 0;
        WWWForm form = new WWWForm();
        form.AddField("password", UserInfo.password);
        WWW hs_post = new WWW(post_url, form);
        yield return hs_post; // Wait until the download is done
        string[] content = hs_post.text.Split(',');
        int resultRank = -1;
        int resultRecord = -1;
        // Any other reply, such as a single value, three parts or non-numeric text, falls to the
        // failure branch. The two results stay -1 in that case.
        if (content.Length == 2 && int.TryParse(content[0], out resultRank) && int.TryParse(content[1], out resultRecord))
        {
            Debug.Log("rank: " + resultRank + ", record " + resultRecord);
            // The label wording depends on the column, and only the meter column shows the record
            // as well. Any unlisted column, including "dailypoint", is shown as a daily rank.
            if (column.Equals("carwreck"))
            {
                onlineRankText = "ONLINE MAYHAM RANK: " + resultRank;
            }
            else if (column.Equals("meter"))
            {
                onlineRankText = "ONLINE DISTANCE RANK: " + resultRank + ", BEST RECORD: " + resultRecord + "M";
            }
            else if (column.Equals("point"))
            {
                onlineRankText = "RANK: " + resultRank ;
            }
            else
            {
                onlineRankText = "DAILY RANK: " + resultRank;
            }
            labelDailyRank.text = onlineRankText;
        }
        else
        {
            onlineRankText = "FAILED TO RETRIEVE RANK DATA";
            labelDailyRank.text = onlineRankText;
            Debug.Log("FAILED TO POST SCORE, " + hs_post.text);
        }
    }

   

}
