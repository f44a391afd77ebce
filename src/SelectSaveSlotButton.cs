/*
 * Fills one save-slot button with its slot label, day, play time and place or stage name, and
 * switches between the data view and the no-data view.
 */
using TMPro;
using UnityEngine;

public class SelectSaveSlotButton : MonoBehaviour
{
	[SerializeField]
	private TextMeshProUGUI _saveDataIndexText;

	[SerializeField]
	private TextMeshProUGUI _progressDayText;

	[SerializeField]
	private TextMeshProUGUI _playTimeText;

	[SerializeField]
	private TextMeshProUGUI _placeText;

	[SerializeField]
	private GameObject _overViewSaveDataObj;

	[SerializeField]
	private GameObject _defaultTextObj;

	[SerializeField]
	private GameObject _noDataTextObj;

	/// <summary>
	/// A stage_id of -1 shows the place name, and any other value shows the stage name.
	/// </summary>
	public void SetText(int saveDataIndex, int progress_day, int play_time_m, ProgressData.ePlaceType placeType, int stage_id = -1)
	{
		string GetPlaceName()
		{
			// The id is an offset from 30000 by the place type's value: type 2 gives 30002.
			int languageTextId = 30000 + (int)placeType;
			return SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, languageTextId);
		}
		string GetStageName()
		{
			// The id is an offset from 30003 by the stage id: stage 0 gives 30003.
			int languageTextId2 = 30003 + stage_id;
			return SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, languageTextId2);
		}
		// Slot 0 is labelled "Auto", and other slots show their number.
		_saveDataIndexText.text = ((saveDataIndex != 0) ? saveDataIndex.ToString() : "Auto");
		// Day 8 uses text 136, and every other day uses text 135. Both are formatted with the day
		// value.
		if (progress_day == 8)
		{
			_progressDayText.text = SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 136, progress_day);
		}
		else
		{
			_progressDayText.text = SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 135, progress_day);
		}
		int value = 0;
		int value2 = 0;
		// Splits the value into hours, minutes and seconds: 3725 gives 1, 2 and 5. More than 999
		// hours shows as 999, 59 and 59.
		int num = play_time_m / 3600;
		if (num > 999)
		{
			num = 999;
			value = 59;
			value2 = 59;
		}
		else
		{
			value = play_time_m % 3600 / 60;
			value2 = play_time_m % 60;
		}
		string text = SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.PLAY_TIME_TEXT, 132, num, value, value2);
		_playTimeText.text = text;
		if (stage_id == -1)
		{
			_placeText.text = GetPlaceName();
		}
		else
		{
			_placeText.text = GetStageName();
		}
	}

	/// <summary>
	/// Hides the overview and default text and shows only the no-data text.
	/// </summary>
	public void ChangeDiplayNoData()
	{
		_overViewSaveDataObj.SetActive(value: false);
		_defaultTextObj.SetActive(value: false);
		_noDataTextObj.SetActive(value: true);
	}

	/// <summary>
	/// The reverse of ChangeDiplayNoData: shows the overview and default text and hides the no-data
	/// text.
	/// </summary>
	public void ChangeDiplayActiveData()
	{
		_overViewSaveDataObj.SetActive(value: true);
		_defaultTextObj.SetActive(value: true);
		_noDataTextObj.SetActive(value: false);
	}
}
