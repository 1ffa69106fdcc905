/*
 * Drives the menu character's Animator through two integer parameters, sitIdle and standIdle:
 * sitting or standing sets one to the Main layer value and the other to None, while the Randomize
 * methods pick a variant. The Force methods jump straight to a state with Play, and the sound
 * methods play their clips through the shared CameraControl audio source. Start must run before
 * any other call, since it caches the Animator.
 */
using UnityEngine;

public class MenuPlayerAnimationController : MonoBehaviour {
	Animator animator;

	public void Start() {
		animator = GetComponent<Animator>();
	}

	public void StandUp() {
		animator.SetInteger("sitIdle", (int)MenuAnimationLayers.None);
		animator.SetInteger("standIdle", (int)MenuAnimationLayers.Main);
	}

	public void SitDown() {
		animator.SetInteger("sitIdle", (int)MenuAnimationLayers.Main);
		animator.SetInteger("standIdle", (int)MenuAnimationLayers.None);
	}

	public void RandomizeSitIdle() {
		// Random.Range with int arguments excludes the upper bound, so the variant is 0 through 6.
		animator.SetInteger("sitIdle", Random.Range(0, 7));
	}

	public void RandomizeStandIdle() {
		animator.SetInteger("standIdle", Random.Range(0, 7));
	}

	public void ForceStandUp() {
		animator.Play("standIdleMain");
		animator.SetInteger("standIdle", (int)MenuAnimationLayers.Main);
	}

	public void ForceSitDown() {
		animator.Play("sitIdleMain");
		animator.SetInteger("sitIdle", (int)MenuAnimationLayers.Main);
	}

	public void PlayStandUpSound() {
		CameraControl.Instance.audioSource.PlayOneShot(CameraControl.Instance.standUpSound);
	}

	public void PlaySitDownSound() {
		CameraControl.Instance.audioSource.PlayOneShot(CameraControl.Instance.sitDownSound);
	}
}
