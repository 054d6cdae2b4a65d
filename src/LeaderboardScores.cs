using System.Collections.Generic;
using UnityEngine;
using TMPro;

/// <summary>
/// Receives Leaderboard's messages on gObj_Leaderboard: asks GameDirector for the scores and, each time they
/// come for the board last asked for, writes its rows into this object's text and hides the "Loading" status.
/// </summary>
public class LeaderboardScores : MonoBehaviour {

	public GameObject gObj_LeaderboardStatus;

	private TextMeshProUGUI txt_Scores;

	// The Facebook list held when the request went out, then the one last shown; each new list rewrites the rows.
	private List<LeaderboardEntry> facebookRequested;
	private bool waitingForFacebook;

	void Awake () {
		txt_Scores = GetComponent<TextMeshProUGUI>();
	}

	void CallLeaderboard () {
		GooglePlayManager.ActionScoreRequestReceived -= GooglePlayScoresReceived;
		facebookRequested = GameDirector.Instance.facebookLeaderboard;
		waitingForFacebook = true;
		GameDirector.Instance.Facebook_GetAllScores();
	}

	void GetGooglePlayLeaderboard () {
		waitingForFacebook = false;
		// GameDirector subscribed at its Start, so its handler has stored the scores before this one runs.
		GooglePlayManager.ActionScoreRequestReceived -= GooglePlayScoresReceived;
		GooglePlayManager.ActionScoreRequestReceived += GooglePlayScoresReceived;
		GameDirector.Instance.GooglePlay_LoadScore();
	}

	void Update () {
		if (waitingForFacebook && GameDirector.Instance.facebookLeaderboard != facebookRequested){
			facebookRequested = GameDirector.Instance.facebookLeaderboard;
			string rows = "";
			int rank = 1;
			foreach (var lbEntry in GameDirector.Instance.facebookLeaderboard){
				rows += rank++ + ". " + lbEntry.Name + " " + lbEntry.Score + "\n";
			}
			ShowRows(rows.TrimEnd());
		}
	}

	private void GooglePlayScoresReceived (GooglePlayResult result) {
		ShowRows(GameDirector.Instance.myGoogleRank + ". " + GameDirector.Instance.myGoogleName + " " + GameDirector.Instance.myGoogleScore);
	}

	private void ShowRows (string rows) {
		txt_Scores.text = rows;
		gObj_LeaderboardStatus.SetActive(false);
	}

	void OnDestroy () {
		GooglePlayManager.ActionScoreRequestReceived -= GooglePlayScoresReceived;
	}
}
