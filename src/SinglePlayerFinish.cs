/*
 * Runs the single-player results screen: onEnter starts posting the score online, hides the three
 * result elements and plays this panel's tween. onEnterLapseResult, onEnterDailyRank and
 * onRankEnter then each fade and scale in one element. onRankEnter must run before
 * onRankEnterFinished, because it caches the particle that the second method plays after adding
 * the rank reward to the CP total. The posting coroutine starts GetRank only after a successful
 * post, and GetRank writes the online rank into the daily-rank label.
 */
using UnityEngine;
using System.Collections;

public class SinglePlayerFinish : MonoBehaviour {
	
	private string onlineRankText = string.Empty;
	/// <summary>
	/// Running CP total for this screen: setTotalCpEarned replaces it, and onRankEnterFinished adds
	/// the rank reward to it.
	/// </summary>
	private int totalCpEarned;
	
	public UILabel labelLapResult;
	public UILabel labelDailyRank;
	public UILabel labelTotalCPEarned;
	public UIWidget rankLetters;
	public UISprite[] listRankLetters;
	public UISprite spriteWreckText;
	public UILabel labelFailed;
	public UISprite spriteRaceFinished;
	public Mayham mayham;
	
	/// <summary>
	/// Particle under the shown rank letter; it keeps its earlier value if the newly shown letter
	/// has no child.
	/// </summary>
	private ParticleSystem letterParticle;
	
	/// <summary>
	/// Rewrites the label every physics step, so any change to totalCpEarned shows without an
	/// explicit refresh.
	/// </summary>
	private void FixedUpdate(){
		labelTotalCPEarned.text = "CP EARNED: " + CpDisplay.getNumberWithCommas(totalCpEarned);
	}
	
	public void setTotalCpEarned(int total){
		totalCpEarned = total;
	}
	/// <summary>
	/// Pays only when the next screen is SINGLE and the course is 0. Ranks 0 to 4 give 16000 down
	/// to 4000, and any other rank gives 0. Example: rank 2 with car 7 gives 9000 * 1.25 = 11250,
	/// and the int cast truncates any fraction.
	/// </summary>
	public int getRankReward(){
		float carBonusModifier = (CarInfo.selectedCar == 7 ? 1.25f : 1f); 
		float rankBonus = 0;
		if(NaviInfo.nextScreen == (int)EnumScreen.SINGLE){
			switch(RaceInfo.CourseSelected){
				case 0:
			    	switch(Mayham.rank){
					case 0: rankBonus = 16000 * carBonusModifier; break;
					case 1: rankBonus = 12000 * carBonusModifier; break;
					case 2: rankBonus = 9000 * carBonusModifier; break;
					case 3: rankBonus = 6000 * carBonusModifier; break;
					case 4: rankBonus = 4000 * carBonusModifier; break;
					case 5: break;
					} break;
			}
		}
		return (int) rankBonus;
	}
	/// <summary>
	/// Hides every letter and shows only the one for Mayham.rank; ranks past the end of the list
	/// use the last sprite.
	/// </summary>
	public void onRankEnter(){
		rankLetters.gameObject.SetActive(true);
		// Starts at zero alpha so the TweenAlpha fade-in begins fully transparent.
		rankLetters.alpha = 0f;
		
		foreach(UISprite letter in listRankLetters){
			letter.gameObject.SetActive(false);
		}
		if(Mayham.rank < listRankLetters.Length){
			listRankLetters[Mayham.rank].gameObject.SetActive(true);
			if(listRankLetters[Mayham.rank].transform.childCount > 0){
				letterParticle = listRankLetters[Mayham.rank].transform.GetChild(0).GetComponent<ParticleSystem>();
			}
		}else{
			listRankLetters[listRankLetters.Length-1].gameObject.SetActive(true);
			if(listRankLetters[listRankLetters.Length-1].transform.childCount > 0){
				letterParticle = listRankLetters[listRankLetters.Length-1].transform.GetChild(0).GetComponent<ParticleSystem>();
			}
		}
		TweenAlpha alpha = rankLetters.GetComponent<TweenAlpha>();
		TweenScale scale = rankLetters.GetComponent<TweenScale>();
		alpha.ResetToBeginning();
		alpha.PlayForward();
		scale.ResetToBeginning();
		scale.PlayForward();
	
	}
	/// <summary>
	/// Each call adds the reward again and passes the whole running total, not just the reward, to
	/// AddCpWithAnimation.
	/// </summary>
	public void onRankEnterFinished(){ 
		totalCpEarned += getRankReward();
		CpDisplay.current.AddCpWithAnimation(totalCpEarned);
		if(letterParticle != null){
			letterParticle.Play();
		}
	}
    
	public void onEnterDailyRank(){
		labelDailyRank.gameObject.SetActive(true);
		labelDailyRank.alpha = 0f;
		TweenAlpha alpha = labelDailyRank.GetComponent<TweenAlpha>();
		TweenScale scale = labelDailyRank.GetComponent<TweenScale>();
		alpha.ResetToBeginning();
		alpha.PlayForward();
		scale.ResetToBeginning();
		scale.PlayForward();
	}

	public void onEnterLapseResult(){
		labelLapResult.gameObject.SetActive(true);
		labelLapResult.alpha = 0f;
		// Course 0 shows the distance in metres, and other courses show the formatted race time.
		// Next screen 6 overrides both with the wrecked text.
		if(RaceInfo.CourseSelected == 0){
			labelLapResult.text = "LAPSE RESULT  " + RaceInfo.totalDistanceRan + "M";
		}else{
			labelLapResult.text = "LAPSE RESULT  " + CountdownTimer.getFormatedTimeInString(RaceInfo.raceTime);
		}
		if(NaviInfo.nextScreen == 6){
			labelLapResult.text = "LAPSE RESULT  CAR WRECKED";
		}
		
		TweenAlpha alpha = labelLapResult.GetComponent<TweenAlpha>();
		TweenScale scale = labelLapResult.GetComponent<TweenScale>();
		alpha.ResetToBeginning();
		alpha.PlayForward();
		scale.ResetToBeginning();
		scale.PlayForward();
	}
	
	public void onEnter(){
		// Posts carDestroyCount and distance with zero daily points and points. The "meter" column
		// makes the follow-up query a distance rank.
		StartCoroutine(PostScoreAndGetRank(Mayham.carDestroyCount, (int)RaceInfo.totalDistanceRan, 0, 0, "meter"));
		labelDailyRank.gameObject.SetActive(false);
		labelLapResult.gameObject.SetActive(false);
		rankLetters.gameObject.SetActive(false);
		
		UIPlayTween scriptPlayTween = GetComponent<UIPlayTween>(); 
		scriptPlayTween.playDirection = AnimationOrTween.Direction.Forward;
		scriptPlayTween.Play(true);
	}
	
	public void onExit(){
		gameObject.SetActive(false);
	}
	/*
	 *	Score Posting, and online ranking retrieval processs
	 * 
	 */
	private IEnumerator PostScoreAndGetRank(int carwreck, int meter, int dailypoint, int point, string querryColumn){
		// The placeholder stays until a response arrives. The score fields and a hash of escaped
		// username, escaped password and Queries.getSecretKey() go in the query string, and the
		// raw password goes in the POST form.
		labelDailyRank.text = "RETRIEVING ONLINE RANKING DATA...";
		string escapedUsername = WWW.EscapeURL(UserInfo.username);
		string escapedPassword = WWW.EscapeURL(UserInfo.password);
		string hash = MD5.Md5Sum(escapedUsername + escapedPassword + Queries.getSecretKey());
		string post_url = Queries.PAddress + "username=" + escapedUsername + "&hash=" + hash +
						  "&carwreck=" + carwreck + "&meter=" + meter + "&dailypoint=" + dailypoint  + "&point=" + point +
						"&id=" + UserInfo.userid;
		WWWForm form = new WWWForm();
		form.AddField("password", UserInfo.password);
		WWW hs_post = new WWW(post_url, form);
		yield return hs_post; 
		
		// Only an exact "success" body leads to the rank query. An empty column skips the query
		// and leaves the placeholder text.
		if(hs_post.text.Equals("success")){
			UnityEngine.Debug.Log ("post success");
			if(!querryColumn.Equals(string.Empty)){
				StartCoroutine(GetRank(querryColumn));
			}
		}else{
			labelDailyRank.text = "FAILED TO RETRIEVE RANK DATA";
			UnityEngine.Debug.Log("FAILED TO POST SCORE, " + hs_post.text);
		}
	}
	
	/// <summary>
	/// For "meter" it sends querytype -1 plus the current distance, and other columns send
	/// querytype 0 with no distance.
	/// </summary>
	private IEnumerator GetRank(string column){
		string escapedUsername = WWW.EscapeURL(UserInfo.username);
		string escapedPassword = WWW.EscapeURL(UserInfo.password);
		string hash = MD5.Md5Sum(escapedUsername + escapedPassword + Queries.getSecretKey());
		string post_url = string.Empty;
		if(column.Equals("meter")){
			post_url = Queries.QAddress + "username=" + escapedUsername + "&hash=" + hash +
										"&column=" + column + "&id=" + UserInfo.userid + "&querytype=" + -1 + "&rankmin=" + 0 + "&range=" + 0 + "&meter=" + RaceInfo.totalDistanceRan;
		}
		else{
			post_url = Queries.QAddress + "username=" + escapedUsername + "&hash=" + hash +
										"&column=" + column + "&id=" + UserInfo.userid + "&querytype=" + 0 + "&rankmin=" + 0 + "&range=" + 0;
		}
		WWWForm form = new WWWForm();
		form.AddField("password", UserInfo.password);
		WWW hs_post = new WWW(post_url, form);
		yield return hs_post;
		string[] content;
		int resultRank = -1;
		int resultRecord = -1;
		content = hs_post.text.Split(',');
		// Expects exactly two integers, "rank,record". For example, "12,3400" shows rank 12. Any
		// other shape shows the failure text. A valid reply for a column other than carwreck or
		// meter reuses the previous onlineRankText.
		if(content.Length == 2 && int.TryParse(content[0], out resultRank) && int.TryParse(content[1], out resultRecord)){
			if(column.Equals("carwreck")){
				onlineRankText = "ONLINE MAYHAM RANK: " + resultRank;
			}else if(column.Equals("meter")){
				onlineRankText = "ONLINE DISTANCE RANK: " + resultRank;
			}
			labelDailyRank.text = onlineRankText;
		}else{
			onlineRankText = "FAILED TO RETRIEVE RANK DATA";
			labelDailyRank.text = onlineRankText;
			
			UnityEngine.Debug.Log("FAILED TO POST SCORE, " + hs_post.text);
		}
	}
}
