/*
 * Keeps integer profile values keyed by ProfileData in memory, mirrors them to PlayerPrefs under
 * each member's name, and notifies per-key subscribers when values are set or added. Awake builds
 * the per-level lookup tables and then runs InitProfileData, which seeds defaults and loads saved
 * values. Changes only persist once SaveData is called. Callers find a level's score and star keys
 * through the GetDataTypeOf methods, which map each GameplaySceneIDs value to a consecutive
 * ProfileData member.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProfileManager : Singleton<ProfileManager> {
    public enum Configuration {
        NEVER_SETTED,
        TURNED_OFF,
        TURNED_ON
    }

    /// <summary>
    /// Count of ProfileData members; the loops cast 0..count-1 to the enum, so they reach every
    /// member only if its values run contiguously from zero.
    /// </summary>
    private int _totalDataValues;
    private Dictionary<ProfileData, int> _profileData = new Dictionary<ProfileData, int>();
    /// <summary>
    /// One multicast handler per key; a null entry means no subscribers.
    /// </summary>
    private Dictionary<ProfileData, ProfileEvent> _profileDataEvents = new Dictionary<ProfileData, ProfileEvent>();

    /// <summary>
    /// Per-level maps from a level to its ProfileData key, filled once by InitScoreInfo.
    /// </summary>
    private Dictionary<GameplaySceneIDs, ProfileData> _scorePerLevelInfo = new Dictionary<GameplaySceneIDs, ProfileData>();
    private Dictionary<GameplaySceneIDs, ProfileData> _starsPerLevelInfo = new Dictionary<GameplaySceneIDs, ProfileData>();
    private Dictionary<GameplaySceneIDs, ProfileData> _starsNoErrorPerLevelInfo = new Dictionary<GameplaySceneIDs, ProfileData>();
    private Dictionary<GameplaySceneIDs, ProfileData> _starsTimePerLevelInfo = new Dictionary<GameplaySceneIDs, ProfileData>();

    void Awake() {
        _totalDataValues = System.Enum.GetValues(typeof(ProfileData)).Length;

        InitScoreInfo();
        InitProfileData();

        // Push the target framerate to the maximum.
        Application.targetFrameRate = 60;
    }

    /// <summary>
    /// Inits the profile data.
    /// </summary>
    public void InitProfileData() {
        for (int i = 0; i < _totalDataValues; i++) {
            ProfileData dataType = (ProfileData)i;

            // The guards let repeated calls skip existing keys instead of throwing on Add, and
            // keep existing subscribers.
            if (!_profileData.ContainsKey(dataType))
                _profileData.Add(dataType, GetDefaultValue(dataType));

            if (!_profileDataEvents.ContainsKey(dataType))
                _profileDataEvents.Add(dataType, null);
        }

        // Overwrites the defaults just seeded with saved values where present.
        LoadData();
    }

    /// <summary>
    /// Language defaults to -1 and LastLevelPlayed to 1; every other key defaults to 0.
    /// </summary>
    public int GetDefaultValue(ProfileData index) {
        switch (index) {
            case ProfileData.Language:
                return -1;
            case ProfileData.LastLevelPlayed:
                return 1;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Loads the data.
    /// </summary>
    public void LoadData() {
        for (int i = 0; i < _totalDataValues; i++) {
            ProfileData dataType = (ProfileData)i;
            // Reads by the member's name, so renaming a member leaves its saved value behind and
            // the key reverts to its default.
            _profileData[dataType] = PlayerPrefs.GetInt(dataType.ToString(), GetDefaultValue(dataType));
        }
    }

    /// <summary>
    /// Saves the data.
    /// </summary>
    public void SaveData() {
        for (int i = 0; i < _totalDataValues; i++) {
            ProfileData dataType = (ProfileData)i;
            PlayerPrefs.SetInt(dataType.ToString(), _profileData[dataType]);
        }

        // Writes the values set above to storage now rather than at application quit.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Resets all profile data
    /// </summary>
    public void ResetData() {
        Debug.Log("ProfileManager: profile deleted!");
        // Wipes every PlayerPrefs key, not only ours, then reloads the defaults into memory.
        PlayerPrefs.DeleteAll();
        // With the keys gone, each GetInt returns GetDefaultValue, so memory matches a fresh
        // profile; subscribers are not notified.
        LoadData();
    }

    /// <summary>
    /// Sets the data.
    /// </summary>
    /// <param name="index">Index.</param>
    /// <param name="value">Value.</param>
    public void SetData(ProfileData index, int value) {
        // Overwrites or inserts; unlike AddData, the old value is dropped.
        if (_profileData.ContainsKey(index))
            _profileData[index] = value;
        else
            _profileData.Add(index, value);

        // Handlers fire only if the key already had an entry; both value arguments equal the new
        // value here, so SetData(x, 5) passes 5 and 5.
        if (!_profileDataEvents.ContainsKey(index))
            _profileDataEvents.Add(index, null);
        else if (_profileDataEvents[index] != null)
            _profileDataEvents[index](index, _profileData[index], value);
    }

    /// <summary>
    /// Adds the data.
    /// </summary>
    /// <param name="index">Index.</param>
    /// <param name="value">Value.</param>
    public void AddData(ProfileData index, int value) {
        // Adds to the stored total, or starts it at value if absent; a total of 3 plus 2 stores 5.
        if (_profileData.ContainsKey(index))
            _profileData[index] += value;
        else
            _profileData.Add(index, value);

        // Handlers receive the new total and the increment, 5 and 2 in that example.
        if (!_profileDataEvents.ContainsKey(index))
            _profileDataEvents.Add(index, null);
        else if (_profileDataEvents[index] != null)
            _profileDataEvents[index](index, _profileData[index], value);
    }

    /// <summary>
    /// Gets the data.
    /// </summary>
    /// <returns>The data.</returns>
    /// <param name="index">Index.</param>
    public int GetData(ProfileData index) {
        // A missing key is inserted as 0 through AddData, so the read below always finds it.
        if (!_profileData.ContainsKey(index))
            AddData(index, 0);

        return _profileData[index];
    }

    /// <summary>
    /// Registers the event.
    /// </summary>
    /// <param name="index">Index.</param>
    /// <param name="evt">Evt.</param>
    public void RegisterEvent(ProfileData index, ProfileEvent evt) {
        if (!_profileDataEvents.ContainsKey(index))
            _profileDataEvents.Add(index, null);

        // Adding to a null entry yields the handler itself; the same handler added twice is called
        // twice.
        _profileDataEvents[index] += evt;
    }

    /// <summary>
    /// Unregisters the event.
    /// </summary>
    /// <param name="index">Index.</param>
    /// <param name="evt">Evt.</param>
    public void UnregisterEvent(ProfileData index, ProfileEvent evt) {
        if (!_profileDataEvents.ContainsKey(index))
            _profileDataEvents.Add(index, null);

        // Removing a handler that was never added leaves the entry unchanged.
        _profileDataEvents[index] -= evt;
    }

    private void InitScoreInfo() {
        System.Array allLevelsInfo = System.Enum.GetValues(typeof(GameplaySceneIDs));

        // Each kind's per-level keys must be consecutive, starting at its Level01 member and
        // following ascending GameplaySceneIDs values; the third level maps to BestScoreLevel01 +
        // 2.
        int scoreToStarIncrement = (int)ProfileData.BestScoreLevel01;
        int starsIncrement = (int)ProfileData.BestStarsLevel01;
        int starsNoErrorsIncrement = (int)ProfileData.StarNoErrorsLevel01;
        int starsTimeIncrement = (int)ProfileData.StarTimeLevel01;

        foreach (GameplaySceneIDs levelInfo in allLevelsInfo) {
            _scorePerLevelInfo.Add(levelInfo, (ProfileData)scoreToStarIncrement);
            _starsPerLevelInfo.Add(levelInfo, (ProfileData)starsIncrement);
            _starsNoErrorPerLevelInfo.Add(levelInfo, (ProfileData)starsNoErrorsIncrement);
            _starsTimePerLevelInfo.Add(levelInfo, (ProfileData)starsTimeIncrement);

            scoreToStarIncrement++;
            starsIncrement++;
            starsNoErrorsIncrement++;
            starsTimeIncrement++;
        }
    }

    public ProfileData GetDataTypeOfLevelScore(GameplaySceneIDs level) {
        ProfileData tempData;
        // For an unmapped level TryGetValue leaves the ProfileData value 0; the other three
        // getters behave the same way.
        _scorePerLevelInfo.TryGetValue(level, out tempData);
        return tempData;
    }

    public ProfileData GetDataTypeOfLevelStars(GameplaySceneIDs level) {
        ProfileData tempData;
        _starsPerLevelInfo.TryGetValue(level, out tempData);
        return tempData;
    }

    public ProfileData GetDataTypeOfLevelStarNoErrors(GameplaySceneIDs level) {
        ProfileData tempData;
        _starsNoErrorPerLevelInfo.TryGetValue(level, out tempData);
        return tempData;
    }

    public ProfileData GetDataTypeOfLevelStarTime(GameplaySceneIDs level) {
        ProfileData tempData;
        _starsTimePerLevelInfo.TryGetValue(level, out tempData);
        return tempData;
    }

    /// <summary>
    /// Per-key change handler: the key, the stored value after the change, and the argument given
    /// to SetData or AddData.
    /// </summary>
    public delegate void ProfileEvent(ProfileData profileType, int totalValue, int increaseOrSetValue);
}
