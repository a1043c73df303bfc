using UnityEngine;

/// <summary>
/// One mission row of MissionGrid: description, progress, reward, a fill bar and the claim
/// button shown while the reward waits to be collected.
/// </summary>
public class MissionContainer : MonoBehaviour {

	// Rewards below this are diamonds (the tables mix 2-100 diamonds with 2,000+ CP).
	private const int DIAMOND_REWARD_LIMIT = 1000;
	// Share of the bar filled per second of the animation.
	private const float FILL_SPEED = 1.5f;

	public UILabel labelDescr;
	public UILabel labelProgress;
	public UILabel labelReward;
	public UISprite fillBar;
	public GameObject claimButton;

	private MissionGrid.MissionNode node;
	private bool isAnimating;

	public void setUp(MissionGrid.MissionNode _node) {
		node = _node;
		node.container = this;
		labelDescr.text = node.descr;
		labelReward.text = "REWARD: " + CpDisplay.getNumberWithCommas(node.reward) + (isDiamondReward() ? " DIAMOND" : " CP");
		updateNodeInfo();
	}

	/// <summary>
	/// Reads the mission counter again; true while the reward is ready to be claimed.
	/// </summary>
	public bool updateNodeInfo() {
		if (node == null) {
			return false;
		}
		int value = getCounter();
		node.percentDone = (float)value / node.maxPoint;
		if (node.percentDone >= 1.0f) {
			node.percentDone = 1.0f;
			node.isComplete = true;
		}
		int shown = value < node.maxPoint ? value : (int)node.maxPoint;
		labelProgress.text = CpDisplay.getNumberWithCommas(shown) + "/" + CpDisplay.getNumberWithCommas((int)node.maxPoint);

		bool rewardReady = node.isComplete && !node.isRewardTaken;
		claimButton.SetActive(rewardReady);
		if (!isAnimating) {
			fillBar.fillAmount = node.percentDone;
		}
		return rewardReady;
	}

	public void resetFillBar() {
		isAnimating = false;
		fillBar.fillAmount = 0;
	}

	public void playFillBarAnimation() {
		if (node == null) {
			return;
		}
		if (fillBar.fillAmount > node.percentDone) {
			fillBar.fillAmount = 0;
		}
		isAnimating = true;
	}

	void Update() {
		if (!isAnimating) {
			return;
		}
		float fill = fillBar.fillAmount + FILL_SPEED * Time.deltaTime;
		if (fill >= node.percentDone) {
			fill = node.percentDone;
			isAnimating = false;
		}
		fillBar.fillAmount = fill;
	}

	/// <summary>
	/// Claim button: pays the reward once, marks it taken and saves.
	/// </summary>
	public void onClaimBtn() {
		if (!updateNodeInfo()) {
			return;
		}
		if (isDiamondReward()) {
			CarInfo.diamondAvailable += node.reward;
		} else {
			CarInfo.cpAvailable += node.reward;
		}
		node.isRewardTaken = true;
		if (node.isDailyMission) {
			MissionGrid.hasDailyRewardTaken[node.Id] = true;
		} else {
			MissionGrid.hasRewardTaken[node.Id] = true;
		}
		SaveDataManager.saveMissions();
		SaveDataManager.saveCP();

		// The rows sit under the MissionGrid, which refreshes them all and its present box.
		transform.parent.GetComponent<MissionGrid>().updateGrid();
	}

	private int getCounter() {
		if (node.isDailyMission) {
			return MissionGrid.list_dailymissionVar[node.missionVarID];
		}
		return MissionGrid.list_missionVar[node.missionVarID];
	}

	private bool isDiamondReward() {
		return node.reward < DIAMOND_REWARD_LIMIT;
	}
}
