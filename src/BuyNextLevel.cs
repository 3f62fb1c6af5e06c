/*
 * Unity component behind a buy-next-level button. On start it disables the button and shows a
 * completion message once the player's stats hold 200 or more stages. When invoked, it stores this
 * button's price on the shared game manager and opens the manager's unlock alert as a yes/no
 * question.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyNextLevel : MonoBehaviour {
	public static int level;
	public int level_price;

	// Use this for initialization
	void Start () {
		var _count = PlayFabManager.Stats.level.Stages.Count;
		// At 200 or more stages the button can no longer be pressed.
		if (_count >= 200) {
			var button = this.gameObject.GetComponent<Button>();
			button.interactable = false;
			var levelCount = this.gameObject.transform.Find("LevelCount");
			var levelCountText = levelCount.GetComponent<Text>();
			levelCountText.text = "Congratulation! All Levels Are Unlocked";
		}
	}
	public void setLevelToUnlock(){
		UnitySingleton<GameManagerController>.Instance.Levelprice = level_price;
		var yes = UnitySingleton<GameManagerController>.Instance.levekunlocked_alert.transform.Find ("yes").gameObject;
		var no = UnitySingleton<GameManagerController>.Instance.levekunlocked_alert.transform.Find ("No").gameObject;
		var ok =UnitySingleton<GameManagerController>.Instance.levekunlocked_alert.transform.Find ("ok").gameObject;
		var info = UnitySingleton<GameManagerController>.Instance.levekunlocked_alert.transform.Find ("info").GetComponent<Text>();
		// Yes and No are shown and ok is hidden, so the shared alert reads as a confirmation.
		yes.SetActive (true);
		no.SetActive (true);
		ok.SetActive (false);
		info.text = "Are you sure you want to unlock next level?";
		UnitySingleton<GameManagerController>.Instance.levekunlocked_alert.SetActive (true);
	}
}
