/*
 * Plays a random clip from steps on this object's AudioSource whenever Step is called.
 */
using UnityEngine;

public class PlayerSteps : MonoBehaviour {

    public AudioClip[] steps;

    private AudioSource audioSource;


    void Start() {
        this.audioSource = GetComponent<AudioSource>();
    }

    public void Step() {
        // Integer Random.Range excludes its maximum, so the index stays below steps.Length.
        var clip = this.steps[Random.Range(0,this.steps.Length)];
        this.audioSource.PlayOneShot(clip);
    }

}
