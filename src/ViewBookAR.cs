/*
 * Runs the AR book screen. When it appears, it finds the tagged AR camera, loads the saved
 * explorer choices into the explorer popup, rescans colours and builds a fresh Place from
 * currentPlaceName so collected items can be ticked. Its buttons walk and turn the current
 * animated character, switch between the AR camera and a VR camera with a background sphere, take
 * screenshots and record collectables, whose fact text and audio follow the chosen language.
 * Explorer edits are saved to PlayerPrefs, and in VR mode the model refresh waits in
 * updateModelOnReload until the next mode switch.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using JoshH.UI;

public class ViewBookAR : UIView {

	/// <summary>
	/// Assigned in Awake so other scripts can reach the live view without a reference.
	/// </summary>
	public static ViewBookAR instance;

	[Header("VR Mode")]

	public bool vrMode;
	public Camera vrCamera;
	public GameObject arCamera;
	public GameObject sphereBg;
	public GameObject environmentRoot;
	public GameObject turnSideButtons;
	/// <summary>
	/// Both renderer arrays are refilled from currentAnimator's children on every EnableMeshes
	/// call, so inspector values do not last past the first mode switch.
	/// </summary>
	public SkinnedMeshRenderer[] characterSkinnedMeshes;
	public MeshRenderer[] characterMeshes;

	[Header("UI References")]

	public GameObject ui;
	public GameObject buttonsRoot;
	public CanvasGroup uiNotInShot;

	public GameObject pictureFrame;
	public CanvasGroup uiNotInPhoto;

	public GameObject arButtons;
	public GameObject vrButtons;
	public GameObject scanButton;

	[Header("Popup stuff")]

	public CanvasGroup instructionPopup;

	[Space(10)]

	public CanvasGroup factPopUp;

	public Text factText;

	[Space(10)]

	public CanvasGroup explorerPopup;
	public InputField explorerInputField;
	public Image explorerTypeImage;
	public UIGradient explorerColourGradient;

	[Space(10)]

	public CanvasGroup photoPopup;

	[Space(10)]

	public GameObject messagePopup;

	[Header("Character control")]

	public VelnetixEasyARImageTargetBehaviour currentTarget;
	public Animator currentAnimator;
	public AudioSource currentAudioSource;
	public AudioClip currentAudioClip;

	/// <summary>
	/// Set true by the three move buttons and false by ReleaseButton.
	/// </summary>
	public bool playState = false;
	/// <summary>
	/// Degrees per second for turning; at 60 fps, one Left or Right call turns about 20 / 60 = 0.33
	/// degrees.
	/// </summary>
	public float rotationValue = 20f;
	/// <summary>
	/// Units per second along the character's local forward axis; with a 0.02 s frame, one move
	/// call goes 3 * 0.02 = 0.06 units.
	/// </summary>
	public float moveValue = 3f;

	/// <summary>
	/// ResetButton writes these back as the character's local position and rotation.
	/// </summary>
	public Vector3 currentPosition;
	public Quaternion currentRotation;

	public string currentPlaceName;
	Fact currentFact;

	public CustomAutoColor colourManager;

	/// <summary>
	/// Set when explorer details change in VR mode; IEModeSwitch then refreshes the model once and
	/// clears it, and IEBack drops it.
	/// </summary>
	private bool updateModelOnReload = false;

	public override void Awake() {

		base.Awake();

		instance = this;

		// The fact, explorer and photo popups start hidden, while the instruction popup is shown
		// as soon as the view wakes.
		PopupDeactivate(factPopUp);
		PopupDeactivate(explorerPopup);
		PopupDeactivate(photoPopup);
		Popup(instructionPopup, true, 1f);

	}

	public override void ViewWillAppear() {

		base.ViewWillAppear();

		// The field is only replaced when a tagged object exists, so an inspector value survives a
		// failed lookup.
		if(GameObject.FindGameObjectWithTag("ARCamera")) {
			arCamera = GameObject.FindGameObjectWithTag("ARCamera");
		}

		LoadExplorerData();

		colourManager.Rescan(1f);

		// A new Place is made on every appearance and must exist before UpdateCollected asks it
		// which items are collected.
		UserManager.instance.currentPlace = new Place(currentPlaceName);
		UpdateCollected();

	}

	// Ticks the collected items of the current place and labels every item in the current language.
	void UpdateCollected() {

		// Passing true includes inactive children, so items in hidden panels are ticked and
		// labelled too.
		foreach (UICollected item in GetComponentsInChildren<UICollected>(true)) {
			item.isCollected = UserManager.instance.currentPlace.IsCollectableCollected(item.collectableName);
			item.SetApperance();
			item.SetLabel(LanguageManager.instance.currentLanguage);
		}

	}

	public override void Hide() {

		UserManager.instance.currentPlace = null;

		// Puts the AR buttons back when leaving in VR mode; the camera objects are left as they
		// are.
		if (vrMode) {
			arButtons.SetActive(true);
			vrButtons.SetActive(false);
			vrMode = false;
		}

		base.Hide();

	}

	public void ShowUI(bool show) {

		ui.SetActive(show);

	}

	public void ShowScreenshotFrame(bool show) {

		// The buttons and the picture frame are always set opposite, so only one shows at a time.
		buttonsRoot.SetActive(!show);
		pictureFrame.SetActive(show);

	}

	IEnumerator ShowPhotoPopUp() {

		// Runs after the screenshot callback and brings the hidden UI back before the photo popup
		// opens 0.3 s later.
		yield return new WaitForEndOfFrame();

		Popup(uiNotInPhoto, true, 0f);
		yield return new WaitForSeconds(0.3f);

		PopupActivate(photoPopup);

	}

	// AR-VR TOGGLE

	public void SwitchMode() {
		StartCoroutine(IEModeSwitch());
	}

	IEnumerator IEModeSwitch() {

		// This 0.3 s delay matches the one in IEBack before the view acts.
		yield return new WaitForSeconds(0.3f);

		// Without a VR camera, the whole switch is skipped and the mode stays unchanged.
		if (vrCamera != null) {
			vrMode = !vrMode;
			colourManager.vrMode = vrMode;
			vrCamera.gameObject.SetActive(vrMode);

			// The AR camera is looked up again here in case ViewWillAppear found none.
			if(arCamera == null) {
				arCamera = GameObject.FindGameObjectWithTag("ARCamera");
			}

			arCamera.gameObject.SetActive(!vrMode);

			EnableMeshes(!vrMode);
			sphereBg.SetActive(vrMode);
			arButtons.SetActive(!vrMode);
			vrButtons.SetActive(vrMode);
			scanButton.gameObject.SetActive(!vrMode);
			
			// The flag is checked after toggling, so a deferred model update fires on a switch in
			// either direction.
			if(updateModelOnReload) {
				updateModelOnReload = false;
				currentTarget.TriggerModelUpdateOnReload();
			}
		}
	}

	// Disables the skinned mesh renderers in VR mode to prevent incorrect lights
	// and Update() runs as normal
	void EnableMeshes(bool enable) {

		// Renderers are collected again each time so a character model swapped since the last
		// switch is still covered.
		characterMeshes = currentAnimator.GetComponentsInChildren<MeshRenderer>();
		characterSkinnedMeshes = currentAnimator.GetComponentsInChildren<SkinnedMeshRenderer>();

		foreach (SkinnedMeshRenderer s in characterSkinnedMeshes) {
			s.enabled = enable;
		}
		foreach (MeshRenderer m in characterMeshes) {
			m.enabled = enable;
		}

	}

	// LOADER BUTTONS

	public void CollectedCollectable(UICollectable collectable) {

		LanguageManager.instance.PlayCollectedSound();
		UserManager.instance.currentPlace.Collected(collectable.collectableName);
		// The fact asset is loaded from Resources by the collectable's path; OverrideLanguage then
		// shows its text and plays its clip.
		currentFact = Resources.Load<Fact>(collectable.factPath);
		OverrideLanguage();
		PopupActivate(factPopUp);

	}

	public void PhotoButton() {

		// Hides the UI that must not appear in the photo; ShowPhotoPopUp shows it again.
		Popup(uiNotInPhoto, false, 0.3f);
		// The handler removes itself when called, so each press gets one callback.
		NativeToolkit.OnScreenshotSaved += OnScreenshotSaved;
		NativeToolkit.SaveScreenshot("VelneTix", "MyScreenshots", "jpg", default(Rect));

	}

	protected void OnScreenshotSaved(string path) {

		// Unsubscribe from the event
		NativeToolkit.OnScreenshotSaved -= OnScreenshotSaved;
		Debug.Log("OnScreenshotSaved: " + path);
		StartCoroutine(ShowPhotoPopUp());
		ScreenshotDone();

	}

	public void ScreenshotDone() {
		StartCoroutine(Cleanup());
	}

	/// <summary>
	/// Repeats ten rounds of waiting for unused assets to unload, forcing a collection and waiting
	/// a frame, so it spans at least ten frames.
	/// </summary>
	public IEnumerator Cleanup() {
		for (var i = 10; i > 0; i--) {
			yield return Resources.UnloadUnusedAssets();
			System.GC.Collect();
			yield return new WaitForEndOfFrame();
		}
	}

	public void ResetButton() {
		if (currentAnimator != null) {
			currentAnimator.gameObject.transform.localPosition = currentPosition;
			currentAnimator.gameObject.transform.localRotation = currentRotation;
		}
	}

	/// <summary>
	/// Turning about Vector3.down is a left yaw; each call moves one frame's worth, and a character
	/// whose animator bool "collected" is true cannot move.
	/// </summary>
	public void LeftButton() {

		if (currentAnimator != null &&
		    !currentAnimator.GetBool("collected")) {

			currentAnimator.SetFloat("speed", 1f);
			if (!playState) {
				playState = true;
			}

			currentAnimator.gameObject.transform.Rotate(Vector3.down * Time.deltaTime * rotationValue);
			currentAnimator.gameObject.transform.Translate(0, 0, moveValue * Time.deltaTime);

		}
	}

	/// <summary>
	/// The language is chosen from the button's GameObject name; any other name keeps the current
	/// language but still refreshes the labels and the fact.
	/// </summary>
	public void ChangeLanguage(Button button) {

		// Stops the clip that is playing so the fact audio in the new language does not overlap
		// it.
		if (LanguageManager.instance.audioSource.isPlaying) {
			LanguageManager.instance.audioSource.Stop();
			}
			
		if (button.name == "en") {
			LanguageManager.instance.currentLanguage = Language.en;
		}
		if (button.name == "de") {
			LanguageManager.instance.currentLanguage = Language.de;
		}
		if (button.name == "es") {
			LanguageManager.instance.currentLanguage = Language.es;
		}
		if (button.name == "fr") {
			LanguageManager.instance.currentLanguage = Language.fr;
		}

		OverrideLanguage();

	}

	/// <summary>
	/// Needs currentFact to be loaded first, which only CollectedCollectable does.
	/// </summary>
	public void OverrideLanguage() {

		UpdateCollected();

		if (LanguageManager.instance.currentLanguage == Language.en) {
			factText.text = currentFact.enFact;
			LanguageManager.instance.PlayFact(currentFact.enClip);
		} else if (LanguageManager.instance.currentLanguage == Language.de) {
			factText.text = currentFact.deFact;
			LanguageManager.instance.PlayFact(currentFact.deClip);
		} else if (LanguageManager.instance.currentLanguage == Language.es) {
			factText.text = currentFact.esFact;
			LanguageManager.instance.PlayFact(currentFact.esClip);
		} else if (LanguageManager.instance.currentLanguage == Language.fr) {
			factText.text = currentFact.frFact;
			LanguageManager.instance.PlayFact(currentFact.frClip);
		}

	}

	public void RightButton() {

		if (currentAnimator != null &&
		    !currentAnimator.GetBool("collected")) {

			currentAnimator.SetFloat("speed", 1f);
			if (!playState) {
				playState = true;
			}

			currentAnimator.gameObject.transform.Rotate(Vector3.up * Time.deltaTime * rotationValue);
			currentAnimator.gameObject.transform.Translate(0, 0, moveValue * Time.deltaTime);

		}

	}

	public void ForwardButton() {

		if (currentAnimator != null &&
		    !currentAnimator.GetBool("collected")) {

			currentAnimator.SetFloat("speed", 1f);
			if (!playState) {
				playState = true;
			}

			currentAnimator.gameObject.transform.Translate(0, 0, moveValue * Time.deltaTime);

		}

	}

	public void ReleaseButton() {
		if (currentAnimator != null) {
			currentAnimator.SetFloat("speed", 0f);
			playState = false;
		}
	}

	public void Back() {
		StartCoroutine(IEBack());
	}

	IEnumerator IEBack() {

		// Resets to AR buttons and drops any deferred model update before asking the loading view
		// for the "scanner" scene.
		yield return new WaitForSeconds(0.3f);

		vrMode = false;
		arButtons.SetActive(!vrMode);
		vrButtons.SetActive(vrMode);
		scanButton.gameObject.SetActive(!vrMode);
		updateModelOnReload = false;

		ViewController.instance.ToLoadView("scanner", AnimationDirection.left);

	}

	// EXPLORER SELECTION

	public void ExplorerButton() {
		LoadExplorerData();
		PopupActivate(explorerPopup);
	}

	public void LoadExplorerData() {

		// Without saved values, the name is empty and the explorer type and skin are 0.
		string myOldName = PlayerPrefs.GetString("Name", "");
		int myOldType = PlayerPrefs.GetInt("Type", 0);
		int myOldSkin = PlayerPrefs.GetInt("Skin", 0);

		if(!myOldName.Equals("")) {
			explorerInputField.text = myOldName;
		}else{
			explorerInputField.text = "";
		}

		// The selector's state is set first, because the silhouette and gradient are then read
		// back from it.
		ExplorerSelector.instance.SetAlien(myOldType, myOldSkin);
		explorerTypeImage.sprite = ExplorerSelector.instance.GetSilhouette();
		explorerTypeImage.SetNativeSize();

		ColourCombo newCombo = ExplorerSelector.instance.GetSkin(myOldSkin);
		explorerColourGradient.LinearColor1 = newCombo.colourA;
		explorerColourGradient.LinearColor2 = newCombo.colourB;

	}

	public void ExplorerTypeLeft() {
		ExplorerSelector.instance.SetNextAlien(-1);
		UpdateExplorerImage();
	}

	public void ExplorerTypeRight() {
		ExplorerSelector.instance.SetNextAlien(1);
		UpdateExplorerImage();
	}

	void UpdateExplorerImage() {
		explorerTypeImage.sprite = ExplorerSelector.instance.GetSilhouette();
		explorerTypeImage.SetNativeSize();

		ColourCombo combo = ExplorerSelector.instance.GetCurrentSkin();
		explorerColourGradient.LinearColor1 = combo.colourA;
		explorerColourGradient.LinearColor2 = combo.colourB;
		explorerColourGradient.ForceUpdateGraphic();

	}

	public void ExplorerColourComboLeft() {

		ColourCombo combo = ExplorerSelector.instance.GetNextSkin(-1);

		explorerColourGradient.LinearColor1 = combo.colourA;
		explorerColourGradient.LinearColor2 = combo.colourB;

		explorerColourGradient.ForceUpdateGraphic();

	}

	public void ExplorerColourComboRight() {

		ColourCombo combo = ExplorerSelector.instance.GetNextSkin(1);

		explorerColourGradient.LinearColor1 = combo.colourA;
		explorerColourGradient.LinearColor2 = combo.colourB;

		explorerColourGradient.ForceUpdateGraphic();
		
	}

	public void UpdateExplorerDetails() {

		// Spaces are removed only for the blank test: a name of "   " is not saved and the old one
		// stays, while "Ann Lee" is stored with its space.
		if(!explorerInputField.text.Replace(" ", "").Equals("")) {
			PlayerPrefs.SetString("Name", explorerInputField.text);
		}
		PlayerPrefs.SetInt("Type", ExplorerSelector.instance.GetAlien());
		PlayerPrefs.SetInt("Skin", ExplorerSelector.instance.GetSkin());

		// In AR mode the target refreshes now; in VR mode the refresh waits for the next
		// IEModeSwitch.
		if (currentTarget != null) {
			if(!vrMode) {
				currentTarget.TriggerCharacterUpdate();
			} else {
				updateModelOnReload = true;
			}
		}

	}

	public void ScanAgain() {
		// Rescans with 0f, while ViewWillAppear rescans with 1f.
		colourManager.Rescan(0f);
	}

	public void UIScanActive(bool newState) {
		// Only the alpha changes, so hidden elements stay interactable.
		float visibility = newState ? 1 : 0;
		uiNotInShot.alpha = visibility;
	}

	public void UpdateScanButton(bool active) {

		// The scan button's interactable state and the message popup are always set opposite.
		scanButton.gameObject.GetComponent<Button>().interactable = active;
		messagePopup.gameObject.SetActive(!active);

	}

}
