/*
 * Slides the map screen's home, more-games, sound and store buttons into place one after another
 * with rope-swing sounds, then sets the sound toggle from the saved audio setting and listens for
 * its changes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MapUIController : MonoBehaviour {

	public Toggle btnSound;
	public RectTransform btnHome;
	public RectTransform btnMoregame;
	public RectTransform btnStore;
	
	public void Init() {
	}

	/// <summary>
	/// This is a coroutine, so the caller must start it. The buttons begin moving 0, 0.1, 0.2 and
	/// 0.4 s after a 0.1 s pause.
	/// </summary>
	public IEnumerator ShowUI() {
		
		yield return new WaitForSeconds(0.1f);
		btnHome.DOAnchorPosY(-66,0.2f).SetEase(Ease.OutBack);
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0);
		btnMoregame.DOAnchorPosY(-170, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f); 
		(btnSound.transform as RectTransform).DOAnchorPosY(-50, 0.2f).SetEase(Ease.OutBack).SetDelay(0.2f);
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.2f);
		btnStore.DOAnchorPosX(70,0.3f).SetEase(Ease.OutBack).SetDelay(0.4f);
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.4f);

		// The toggle being on means muted. A stored 0 turns it on, and the default 1 leaves sound
		// enabled.
		int audio = PlayerPrefs.GetInt ("audio", 1);
		btnSound.GetComponent<Toggle> ().isOn = audio == 0;
		// The listener is added after isOn is set, so the initial assignment does not run
		// OnAudioChange.
		btnSound.GetComponent<Toggle> ().onValueChanged.AddListener (OnAudioChange);
	}
	/// <summary>
	/// Stores the inverted flag (muted saves 0), applies it to the global listener volume and saves
	/// preferences immediately.
	/// </summary>
	private void OnAudioChange(bool flag) {
		AudioManager.Instance.PlaySoundEffect ("UI/button_common", 1, 0);
		btnSound.GetComponent<Toggle> ().isOn = flag;
		PlayerPrefs.SetInt ("audio", flag ? 0 : 1);
		AudioListener.volume = flag ? 0 : 1;
		PlayerPrefs.Save ();
	}
}
