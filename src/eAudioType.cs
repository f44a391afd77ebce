/// <summary>
/// Audio kinds; the value indexes PrefabLoader's audio folders ("Assets/DL/Sound/BGM/", "Assets/DL/Sound/SE/").
/// </summary>
public enum eAudioType
{
    BGM = 0,
    SE = 1,
}
