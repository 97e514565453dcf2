using UnityEngine;

/// <summary>
/// Saves the menu's settings controls. AppManager.Start applies audio and quality at the next start;
/// BattleTipManager reads tips at once.
/// </summary>
public class SettingsManager : MonoBehaviour {

	// Dropdown index: 0 full volume, 1 half, 2 off.
	public void SetAudio(int index){
		PlayerPrefs.SetInt("audioDropdown", index);
	}

	// Dropdown index 0 to 3, reversed into the quality level by AppManager.
	public void SetQuality(int index){
		PlayerPrefs.SetInt("qualityDropdown", index);
	}

	public void SetTips(bool active){
		PlayerPrefs.SetInt("tips_active", active ? 1 : 0);
	}
}
