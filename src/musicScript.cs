/*
 * Plays a random clip from musicClips on this object's AudioSource, and whenever the source stops
 * playing picks another random clip, repeats possible.
 */
using UnityEngine;

public class musicScript : MonoBehaviour {

    public AudioClip[] musicClips;
    public AudioSource musicPlaying;
	void Start () {
        GetComponent<AudioSource>().clip = musicClips[Random.Range(0, musicClips.Length)];
        GetComponent<AudioSource>().Play();
	}
	
	void Update () {
        if (!GetComponent<AudioSource>().isPlaying)
        {
            GetComponent<AudioSource>().clip = musicClips[Random.Range(0, musicClips.Length)];
            GetComponent<AudioSource>().Play();
        }
	}
}
