/*
 * Turns a stage's lose-talk master rows into an ordered queue of direction entries for
 * LoseDirectionPlayController, and applies the opening sprites straight away. Initialize must run
 * first: it stores the rows and stage id, fills the speaker name table and pushes the leading run
 * of sprite changes onto the given menu. CreateLoseTalkDirection then walks the rows in order,
 * merging consecutive messages into one entry and queuing sound, sprite, camera and fade entries
 * through the private helpers. ScreenFade and that walk share _fade_out_count to queue a delayed
 * fade-out.
 */
using UnityEngine;
using System.Collections.Generic;
using static PrefabLoader;

public class LoseTalkEvent
{
	/// <summary>
	/// Rows in play order; CreateLoseTalkDirection reads Length without a null check, so Initialize
	/// must have stored a non-null array first.
	/// </summary>
	private LoseTalkEvent_MasterData.LoseTalkEventData[] _loseDatas;
	private int _stage_id;

	public void Initialize(LoseTalkEvent_MasterData.LoseTalkEventData[] datas, int stage_id, LoseSprite_Menu loseSprite_Menu)
	{
		_loseDatas = datas;
		_stage_id = stage_id;

		// Index 0 is an empty speaker name and indexes 1 to 13 hold system texts 10001 to 10013; a
		// message row's _params[0] picks one of these 14 entries.
		talkCharacterNames[0] = "";

		for (int i = 1; i < talkCharacterNames.Length; i++)
		{
			talkCharacterNames[i] = SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, (i + 10000));
		}

		InitializeSprites();

		void InitializeSprites()
		{
			if ((_loseDatas == null) || (_loseDatas.Length <= 0))
			{
				return;
			}

			// Only the leading run of CHANGE_SPRITE rows is applied here, since the loop stops at
			// the first row of another type; these rows are still queued again later by
			// CreateLoseTalkDirection.
			for (int check_index = 0; (check_index < _loseDatas.Length) && (_loseDatas[check_index]._loseTalkActionType == eLoseTalkActionType.CHANGE_SPRITE); check_index++)
			{
				int sprite_type_index = _loseDatas[check_index]._params[0];
				int sprite_id = _loseDatas[check_index]._params[1];

				Sprite sprite = null;

				// A sprite_id of -1 clears that slot with null; otherwise the key packs stage,
				// type and id, e.g. stage 3, type 2, id 5 gives 300000 + 2000 + 5 = 302005.
				if (sprite_id != -1)
				{
					int id = ((stage_id * 100000) + (sprite_type_index * 1000) + sprite_id);

					sprite = SingletonMonobehaviour<SpriteManager>.instance.GetSprite(id, PrefabLoader.eSpriteAssetType.LOSE_SPRITE);
				}
				else
				{
					sprite = null;
				}
				loseSprite_Menu.ChangeSprite(sprite_type_index, sprite);
			}
		}
	}

	public void CreateLoseTalkDirection()
	{
		int event_count = _loseDatas.Length;

		// Texts are fetched by each row's _sort_id up front so a merged message run can index them
		// by row.
		string[] texts = new string[event_count];
		for (int data_index = 0; data_index < event_count; data_index++)
		{
			int sort_id = _loseDatas[data_index]._sort_id;
			texts[data_index] = SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.LOSE_TALK_EVENT_TEXT, sort_id);
		}

		for (int data_index = 0; data_index < event_count; data_index++)
		{
			LoseTalkEvent_MasterData.LoseTalkEventData loseTalkEventData = _loseDatas[data_index];

			// The countdown drops once per loop pass, and a merged message run counts as one pass.
			// Example: a fade row with 2 sets the count to 3, so it reaches 0 on the third
			// following pass and the fade-out is queued after two actions. If the rows run out
			// first, this loop queues no fade-out.
			if (_fade_out_count > 0)
			{
				_fade_out_count--;
				if (_fade_out_count <= 0)
				{
					ScreenFade(0, true);
				}
			}

			switch (loseTalkEventData._loseTalkActionType)
			{
				case eLoseTalkActionType.CHANGE_MESSAGE:      // 会話

					// 同じ会話が続く場合はセリフをまとめる
					List<string> text_list = new List<string>();
					text_list.Add(texts[data_index]);

					List<string> name_list = new List<string>();
					name_list.Add(talkCharacterNames[loseTalkEventData._params[0]]);
					// Moves data_index past every following CHANGE_MESSAGE row, so the for loop
					// resumes after the run.
					while ((data_index + 1 < event_count) && (_loseDatas[data_index + 1]._loseTalkActionType == eLoseTalkActionType.CHANGE_MESSAGE))
					{
						data_index = (data_index + 1);
						text_list.Add(texts[data_index]);

						name_list.Add(talkCharacterNames[_loseDatas[data_index]._params[0]]);
					}

					UpdateMessage(text_list.ToArray(), name_list.ToArray());
					break;

				case eLoseTalkActionType.PLAY_BGM:      // BGM再生
					PlayBGM(loseTalkEventData._params[0]);
					break;

				case eLoseTalkActionType.PLAY_SE:  // SE再生
					PlaySE(loseTalkEventData._params[0]);
					break;

				case eLoseTalkActionType.CHANGE_SPRITE:  // スプライト変更
					ChangeSprite(loseTalkEventData._params[0], loseTalkEventData._params[1]);
					break;

				case eLoseTalkActionType.Z_MOVE:  // カメラズームアウト
					PlayZMove(loseTalkEventData._params);
					break;

				case eLoseTalkActionType.FADE_SCREEN:  // 画面フェード
					ScreenFade(loseTalkEventData._params[0], false);
					// A count of 0 leaves _fade_out_count untouched, so the fade-out is queued
					// right after the fade-in.
					if (loseTalkEventData._params[0] == 0)
					{
						ScreenFade(0, true);
					}
					break;
			}
		}
	}

	private void UpdateMessage(string[] messages, string[] name_indexs)
	{
		DirectionLoseTalkData directionLoseTalkData = new DirectionLoseTalkData(messages, name_indexs, 0, null);

		SingletonMonobehaviour<LoseDirectionPlayController>.instance.AddDirectionPlayData(directionLoseTalkData);
	}

	private void PlayBGM(int bgm_id)
	{
		DirectionOtherData directionOtherData = new DirectionOtherData(
													() => SingletonMonobehaviour<SoundManager>.instance.PlayBGM((SoundManager.eBGMType)bgm_id),
													(int)LoseDirectionPlayController.eLoseDirectionType.OTHER);

		SingletonMonobehaviour<LoseDirectionPlayController>.instance.AddDirectionPlayData(directionOtherData);
	}

	private void PlaySE(int se_id)
	{
		DirectionOtherData directionOtherData = new DirectionOtherData(
													() => SingletonMonobehaviour<SoundManager>.instance.PlaySE((SoundManager.eSEType)se_id),
													(int)LoseDirectionPlayController.eLoseDirectionType.OTHER);

		SingletonMonobehaviour<LoseDirectionPlayController>.instance.AddDirectionPlayData(directionOtherData);

	}

	private void ChangeSprite(int sprite_type_index, int sprite_id)
	{
		DirectionPlayLoseSpriteChangeData directionPlaySpriteChangeData = new DirectionPlayLoseSpriteChangeData(
																			(int)LoseDirectionPlayController.eLoseDirectionType.CHANGE_SPRITE,
																			sprite_type_index, sprite_id);

		SingletonMonobehaviour<LoseDirectionPlayController>.instance.AddDirectionPlayData(directionPlaySpriteChangeData);
	}

	private void PlayZMove(int[] parameters)
	{
		DirectionPlayDataBase directionPlayDataBase = null;

		directionPlayDataBase = new DirectionLoseZData((int)LoseDirectionPlayController.eLoseDirectionType.Z_MOVE, _stage_id, parameters);

		SingletonMonobehaviour<LoseDirectionPlayController>.instance.AddDirectionPlayData(directionPlayDataBase);
	}

	private void ScreenFade(int play_other_direction_count, bool is_fade_out)
	{
		// Zero sets no delayed fade-out; the +1 is needed because the countdown decrements before
		// each row's action, so exactly play_other_direction_count actions are queued before the
		// fade-out.
		if (play_other_direction_count != 0)
		{
			_fade_out_count = play_other_direction_count + 1;
		}

		DirectionFadeBlackScreenData directionFadeBlackScreenData = new DirectionFadeBlackScreenData(
																		(int)LoseDirectionPlayController.eLoseDirectionType.FADE_SCREEN,
																		play_other_direction_count, is_fade_out, true);

		SingletonMonobehaviour<LoseDirectionPlayController>.instance.AddDirectionPlayData(directionFadeBlackScreenData);
	}

	private void ChangeName(string name)
	{
	}

	/// <summary>
	/// Row action kinds; the switch in CreateLoseTalkDirection has no MAX case, so a row of that
	/// type queues nothing.
	/// </summary>
	public enum eLoseTalkActionType
	{
		CHANGE_MESSAGE,
		PLAY_BGM,
		PLAY_SE,
		CHANGE_SPRITE,
		Z_MOVE,
		FADE_SCREEN,
		MAX
	}

	private string[] talkCharacterNames = new string[14];

	/// <summary>
	/// Loop passes left before a delayed fade-out is queued; 0 means none is pending.
	/// </summary>
	private int _fade_out_count = 0;
}
