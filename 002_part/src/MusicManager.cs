/*
 * Plays background music on this object's audio source at random intervals while the game is
 * running. Update counts down a timer, and when it runs out it may start a day or night track,
 * chosen by the hour from TimeManager, or a short sting. Each Play method returns without
 * interrupting a clip that is still playing.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour {

	public Transform optionsMgrObj;
	
	public AudioClip[] dayMusic;
	public AudioClip[] nightMusic;
	public AudioClip[] attackMusic;
	public AudioClip[] wealthyMusic;
	public AudioClip[] stings;
	
	public float counter;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if (transform.GetComponent<WorldManager>().GUIMgrObj.GetComponent<GUIManager>().inGame && counter < 0.0f) { //Time to play more music!
			counter = Random.Range(20.0f, 60.0f);
			// Integer Random.Range excludes the upper bound, so a track has a 1 in 8 chance.
			// Otherwise a sting has 1 in 3, which is 7/24 overall. Hours 7 to 17 count as day.
			if (Random.Range(0, 8) == 1) { //Played a music track.
				int time = transform.GetComponent<WorldManager>().timeMgrObj.GetComponent<TimeManager>().hour;
				if (time < 18 && time > 6) {
					PlayDayTrack();
				} else {
					PlayNightTrack();
				}
			} else if (Random.Range(0, 3) == 1) { //Played a music sting, default is 33%.
				PlayMusicSting();
			}
		} counter -= 1.0f*Time.deltaTime;
	}










	public void PlayDayTrack () {
		if (audio.isPlaying) {
			return;
		}
		
		audio.clip = dayMusic[Random.Range(0, dayMusic.Length)];
		audio.Play();
	}
	
	public void PlayNightTrack () {
		if (audio.isPlaying) {
			return;
		}
		
		audio.clip = nightMusic[Random.Range(0, nightMusic.Length)];
		audio.Play();
	}
	
	public void PlayAttackTrack () {
		if (audio.isPlaying) {
			return;
		}
		
		audio.clip = attackMusic[Random.Range(0, attackMusic.Length)];
		audio.Play();
	}
	
	public void PlayMusicSting () {
		if (audio.isPlaying) {
			return;
		}
		
		audio.clip = stings[Random.Range(0, stings.Length)];
		audio.Play();
	}
}
