/*
 * Keeps one UIView current and moves between them. Start hides four of the views, shows the splash
 * without animation and, after the first frame, halves the screen resolution once if it is wider
 * than 1920. Every ChangeView variant sets transitionInProgress, and a request made during a
 * transition is stored in nextViewWaiting, where only the latest survives.
 * TransitonProcessFinished clears the flag and replays the waiting request through the animated
 * variant. The public To methods are the entry points for buttons and other scripts.
 */
using System.Collections;
using UnityEngine;

public class ViewController : MonoBehaviour {

	public static ViewController instance;

	public AudioSource swipeAudio;

	public UIView viewSplash;
	public UIView viewMenu;
	public UIView viewScan;
	public UIView viewBookAR;
	public UIView viewLoading;

	public UIView currentView;

	private bool transitionInProgress = false;
	private UIView nextViewWaiting = null;
	private AnimationDirection nextViewDirection;

	private void Awake() {
		instance = this;

		// Replaces any inspector value with the AudioSource on this GameObject.
		swipeAudio = gameObject.GetComponent<AudioSource>();
	}

	private void Start() {

		viewMenu.Hide();
		viewScan.Hide();
		viewBookAR.Hide();
		viewLoading.Hide();

		ChangeView(viewSplash);

		Debug.Log("Resolution of screen is: " + Screen.currentResolution);

		StartCoroutine(SortOutResolution());

	}

	private IEnumerator SortOutResolution() {
		yield return new WaitForEndOfFrame();
		Resolution r = Screen.currentResolution;
		if(r.width > 1920) {

			// For example, 2560x1440 becomes 1280x720, still fullscreen.
			double newWidth = r.width * 0.5f;
			double newHeight = r.height * 0.5f;

			Screen.SetResolution((int)newWidth, (int)newHeight, true);

		}

		Debug.Log("New screen resolution: " + Screen.currentResolution);

	}

	// CHANGE DEFAULT SCENE
	// Change a screen to nextscreen
	private void ChangeView(UIView targetView) {

		// A newer request overwrites an earlier waiting one instead of adding to it.
		if (transitionInProgress == true) {
			nextViewWaiting = targetView;
			return;
		} else {
			transitionInProgress = true;
		}

		// On the first change, currentView is null and nothing is hidden.
		if (currentView != null) {
			currentView.Hide();
		}

		currentView = targetView;
		currentView.Show();
	}

	// CHANGE SCENE
	// Change a screen to nextscreen
	private void ChangeView(UIView targetView, AnimationDirection direction) {

		if(transitionInProgress == true) {
			nextViewWaiting = targetView;
			nextViewDirection = direction;
			return;
		}else {
			transitionInProgress = true;
		}

		if(currentView != null) {
			currentView.HideAnimated(direction);
		}

		currentView = targetView;
		currentView.ShowAnimated(direction);
	}

	private void ChangeViewWithFade(UIView targetView, float fadeTime) {

		if (transitionInProgress == true) {
			nextViewWaiting = targetView;
			return;
		} else {
			transitionInProgress = true;
		}

		if (currentView != null) {
			currentView.FadeOut(fadeTime);
		}

		currentView = targetView;
		currentView.FadeIn(fadeTime);

	}

	// TRIGGERED AFTER UIVIEW COMPLETED TRANSITION

	public void TransitonProcessFinished() {

		// The flag is cleared before the replay so that the replayed ChangeView runs instead of
		// queueing itself again.
		transitionInProgress = false;

		if (nextViewWaiting != null) {
			// The waiting view is copied and cleared before the call so that a request queued
			// during the replay is not lost.
			UIView waitingView = nextViewWaiting;
			nextViewWaiting = null;
			ChangeView(waitingView, nextViewDirection);
		}

		Debug.Log("New screen resolution: " + Screen.currentResolution);

	}

	// MANUALLY CALLED BY AN OBJECT

	public void ToViewMenu() {
		ChangeView(viewMenu, AnimationDirection.right);
	}

	public void ToViewScan() {
		ChangeView(viewScan, AnimationDirection.right);
	}

	public void ToViewBookAR(string placeName) {
		((ViewBookAR)viewBookAR).currentPlaceName = placeName;
		ChangeView(viewBookAR, AnimationDirection.right);
	}

	public void ToViewLoading(AnimationDirection direction) {
		ChangeView(viewLoading, direction);
	}
	public void ToLoadView(UIView nextScreen, AnimationDirection direction) {
		ChangeView(nextScreen, direction);
	}
	/// <summary>
	/// Scene loads go through the loading view, which must be a ViewLoading for this cast to
	/// succeed.
	/// </summary>
	public void ToLoadView(string screenName, AnimationDirection direction) {
		((ViewLoading)viewLoading).LoadScene(screenName, direction);
	}

	public void ToNextView(UIView nextScreen) {
		ChangeView(nextScreen, AnimationDirection.right);
	}
	public void ToPreviousView(UIView nextScreen) {
		ChangeView(nextScreen, AnimationDirection.left);
	}

}
