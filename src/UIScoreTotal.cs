/*
 * Counts the total score up from zero after a half-second pause, then raises the end-of-counting
 * event.
 */
using UnityEngine;
using System.Collections;

public class UIScoreTotal : MonoBehaviour {

	private UILabel label;

	private void OnEnable(){
		if(label == null){
			label = GetComponent<UILabel>();	
		}
		label.text = "0";
		StopCoroutine(setScore());
		StartCoroutine(setScore());
	}
	
	private IEnumerator setScore(){
		yield return new WaitForSeconds(0.5f);
		int score = Mathf.CeilToInt(GameplayData.TotalMeters);
		int scoreUI = 0;
		// The step is about a twentieth of the score, with a minimum of 1. For example, 1234 steps
		// by 61 through 0, 61 and so on up to 1220 over 21 frames, then shows 1234. A score of 0
		// skips the loop.
		int incScore = score/20; 
		if(incScore == 0){
			incScore = 1;
		}
		while(scoreUI < score){
			label.text = scoreUI.ToString();
			scoreUI += incScore;
			yield return 0;
		}
		label.text = score.ToString();
		EventManager.OnEndScoreCounting();
	}
}
