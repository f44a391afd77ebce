using System;

/// <summary>
/// Base of every save object (PlayerSaveData, UserSaveData and the parts of a slot). It adds no fields:
/// SaveDataManager writes each object's own public fields as JSON.
/// </summary>
[Serializable]
public class SaveData
{
}
