/*
 * Keeps the player's progress (currencies, consumables, boosts, era and flight counts, level,
 * experience, owned planes and settings) in one lazily created object. The object is serialized to
 * JSON, AES-encrypted when UseEncryption is set, and stored under the PlayerPrefs key "save". Most
 * mutators change a value, call Save and dispatch a matching signal so listeners can refresh. Save
 * always writes locally and reaches Google Play saved games only when an earlier cloud save had to
 * be deferred. Cloud saving and loading both go through OpenSavedGame and the shared OnGameOpened
 * callback, steered by the static _isSaving and _isLoading flags; a finished load replaces the
 * instance and announces it with OnPrefsLoadedSignal.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using strange.extensions.signal.impl;
using UnityEngine;

namespace Aircraft
{
  public class UserPrefs
  {
    /// <summary>
    /// Static signals stay reachable when a cloud load replaces _instance, unlike the per-instance
    /// signals below, which belong to the object that was replaced.
    /// </summary>
    public static Signal OnPrefsLoadedSignal = new Signal();
    public static Signal OnVipActivatedSignal = new Signal();
    
    private const string GameFileNamePrefix = "aircraft_save_file";
    
    /// <summary>
    /// When true, both the PlayerPrefs copy and the cloud copy pass through AES with EncryptKey on
    /// the way out (ToJson) and on the way back in (FromJson, OnGameDataLoaded).
    /// </summary>
    private static readonly bool UseEncryption = true;
    private const string EncryptKey = "ENCRYPTION_KEY_PLACEHOLDER";

    private static UserPrefs _instance;
    /// <summary>
    /// The first access loads from PlayerPrefs; after Clear sets _instance to null, the next access
    /// loads again and, with nothing stored, yields a fresh default object.
    /// </summary>
    public static UserPrefs Instance { get { return _instance ?? (_instance = Load()); } }

    public Signal<float> OnSoundVolumeChangedSignal = new Signal<float>();
    public Signal<float> OnMusicVolumeChangedSignal = new Signal<float>();
    public Signal<Era> OnEraChangedSignal = new Signal<Era>();
    public Signal<int> OnMoneyBoostChangedSignal = new Signal<int>();
    public Signal<int> OnExpBoostChangedSignal = new Signal<int>();
    public Signal<int> OnLevelChangedSignal = new Signal<int>();
    public Signal<float> OnExpChangedSignal = new Signal<float>();
    public Signal<int> OnCommonMoneyChangedSignal = new Signal<int>();
    public Signal<int> OnPremiumMoneyChangedSignal = new Signal<int>();
    public Signal<int> OnScoreChangedSignal = new Signal<int>();
    public Signal<int> OnFuelChangedSignal = new Signal<int>();
    public Signal<int> OnRepairsChangedSignal = new Signal<int>();
    public Signal<BombType, int> OnBombsChangedSignal = new Signal<BombType, int>();
    
    public ObscuredInt XpBoostFlights = 0;
    public ObscuredInt MoneyBoostFlights = 0;
    public ObscuredInt Score = 0;
    public ObscuredInt PremiumMoney = 25;
    public ObscuredInt CommonMoney = 200;
    public ObscuredInt PlayerLevel = 1;
    public ObscuredFloat PlayerExpirience = 0;
    public bool SpeedBoostTutorialShown;
    public bool BombTutorialShown;
    public bool FuelTutorialShown;
    public DateTime LastRewardDate;
    public Terrain TerrainScene = Terrain.Autumn;
    public ObscuredInt Repairs = 5;
    public ObscuredInt Fuel = 5;
    public bool Tutorial1Shown;
    public bool Tutorial2Shown;
    public List<PlaneData> Planes = new List<PlaneData>();
    public Era CurrentEra = Era.First;
    /// <summary>
    /// Completed flights per era. FlightComplete and GetCurrentFlights index it with CurrentEra, so
    /// every era the player can reach needs an entry here.
    /// </summary>
    public Dictionary<Era, ObscuredInt> Flights = new Dictionary<Era, ObscuredInt>
      {
        {Era.First, 0},
        {Era.Second, 0},
        {Era.Third, 0},
        {Era.Fourth, 0}
      };
    
    /// <summary>
    /// Starting stock per bomb type. The indexer throws KeyNotFoundException for a type with no
    /// entry, which is why GetActiveBombAmount and RemoveActiveBomb test for BombType.None before
    /// indexing.
    /// </summary>
    public Dictionary<BombType, ObscuredInt> BombsAmount = new Dictionary<BombType, ObscuredInt>
      {
        {BombType.First, 50},
        {BombType.Second, 0},
        {BombType.Third, 0},
        {BombType.Premium, 5}
      };

    private float _soundVolume = 1f;
    public float SoundVolume
    {
      get { return _soundVolume; }
      set
      {
        _soundVolume = value;
        OnSoundVolumeChangedSignal.Dispatch(_soundVolume);
      }
    }

    private float _musicVolume = 1f;
    public float MusicVolume
    {
      get { return _musicVolume; }
      set
      {
        _musicVolume = value;
        OnMusicVolumeChangedSignal.Dispatch(_musicVolume);
      }
    }

    private bool _vipActive;
    public bool VipActive
    {
      get { return _vipActive; }
      set
      {
        _vipActive = value;
        // Only switching on is announced, through the static signal; setting false changes the
        // field silently.
        if(value)
          OnVipActivatedSignal.Dispatch();
      }
    }

    public Languages Language;

    public bool NewLevelReached;
    public PlaneType SelectedPlane;
    public int TimePlayed;
    public bool TimeMachineActivated;

    protected string CloudFileName;
    private bool _requireSavingToCloud;
    /// <summary>
    /// Static, so the flags survive the instance swap in OnGameDataLoaded and are shared by the
    /// static cloud callbacks.
    /// </summary>
    private static bool _isSaving = false;
    private static bool _isLoading = false;
    public BombType SpecialBomb = BombType.None;

    public UserPrefs()
    {
      // Each new object gets a name from the current tick count; GetFileName reads it from
      // Instance, so saves and LoadFromCloud target whatever name the live object holds.
      CloudFileName = GameFileNamePrefix + DateTime.Now.Ticks;
    }

    private static UserPrefs Load()
    {
      var saveString = PlayerPrefs.GetString("save");
      saveString = FromJson(saveString);
      // If nothing usable is stored, a default object with the field initializers' values is
      // returned; otherwise the stored JSON is deserialized.
      return string.IsNullOrEmpty(saveString) ? new UserPrefs() : JsonDotNetConverter.To<UserPrefs>(saveString);
    }

    public void Save()
    {
      SaveToPrefs();
      // Set by SaveToCloud when a cloud save was already running, so the next ordinary Save
      // retries the cloud write.
      if (_requireSavingToCloud)
      {
        SaveToCloud();
      }
    }

    private void SaveToPrefs()
    {
      var jsonString = ToJson();
      PlayerPrefs.SetString("save", jsonString);
      PlayerPrefs.Save();
    }
    #region Clear

    public static void Clear()
    {
      // DeleteAll wipes every PlayerPrefs key, not just "save".
      PlayerPrefs.DeleteAll();
			
      PlayerPrefs.Save();

      _instance = null;
    }

    #endregion
    #region Upgrade

    private void UpgradeEra()
    {
      // Once the fourth era's flights are complete, the time machine flag is set and further calls
      // change nothing.
      if(TimeMachineActivated)
        return;
      if (CurrentEra == Era.Fourth)
      {
        TimeMachineActivated = true;
        return;
      }
      // Moves to the next enum value, for example Second to Third, and notifies listeners through
      // SetEra.
      SetEra((Era)((int)CurrentEra + 1));
    }

    public void SetEra(Era era)
    {
      CurrentEra = era;
      OnEraChangedSignal.Dispatch(era);
    }

    public float GetFlightsProgress()
    {
      // The float cast avoids integer division: 3 flights of 10 gives 0.3 rather than 0.
      return ((float)GetCurrentFlights()) / GameSettings.FlightsForEra[CurrentEra];
    }

    public void FlightComplete()
    {
      var total = GameSettings.FlightsForEra[CurrentEra];
      // Progress is capped at the era's target, so with a target of 10, flight 9 becomes 10,
      // triggers the era upgrade, and later calls stay at 10.
      var progress = Mathf.Min((int)Flights[CurrentEra] + 1, total);
      Flights[CurrentEra] = progress;
      if (progress >= total)
        UpgradeEra();

      // The pre-decrement followed by Max floors each counter at zero: 3 becomes 2, and 0 becomes
      // -1 and is clamped back to 0.
      XpBoostFlights = Mathf.Max((int)--XpBoostFlights, 0);
      MoneyBoostFlights = Mathf.Max((int)--MoneyBoostFlights, 0);
      Save();
    }

    public int GetCurrentFlights()
    {
      return Flights[CurrentEra];
    }

    #endregion
    #region Repairs

    public bool UseRepair()
    {
      // Returns false without saving or signalling when none are left; the Max below is a second
      // floor at zero.
      if(Repairs <= 0)
        return false;
      Repairs = Mathf.Max(0, Repairs - 1);
      Save();
      OnRepairsChangedSignal.Dispatch(Repairs);
      return true;
    }

    public void AddRepairs(int value)
    {
      Repairs += value;
      Save();
      OnRepairsChangedSignal.Dispatch(Repairs);
    }

    #endregion
    #region Bomb

    public int GetActiveBombAmount()
    {
      if (SpecialBomb == BombType.None)
        return 0;
      return BombsAmount[SpecialBomb];
    }

    public bool RemoveActiveBomb()
    {
      // Fails when no special bomb is chosen or its stock is zero, so the count never goes
      // negative.
      if (SpecialBomb == BombType.None || BombsAmount[SpecialBomb] == 0)
        return false;
      BombsAmount[SpecialBomb]--;
      Save();
      OnBombsChangedSignal.Dispatch(SpecialBomb, BombsAmount[SpecialBomb]);
      return true;
    }

    public void AddBombs(BombType bt, int amount)
    {
      // bt must already be a key in BombsAmount, because the read on the right throws for a
      // missing key.
      BombsAmount[bt] = (int)BombsAmount[bt] + amount;
      Save();
      OnBombsChangedSignal.Dispatch(bt, BombsAmount[bt]);
    }

    #endregion
    #region Fuel

    public bool UseFuel()
    {
      if(Fuel <= 0)
        return false;
      Fuel = Mathf.Max(0, Fuel - 1);
      Save();
      OnFuelChangedSignal.Dispatch(Fuel);
      return true;
    }

    public void AddFuel(int value)
    {
      Fuel += value;
      Save();
      OnFuelChangedSignal.Dispatch(Fuel);
    }

    #endregion
    #region XpBoost

    public void AddExpBoost(int value)
    {
      XpBoostFlights += value;
      Save();
      OnExpBoostChangedSignal.Dispatch(XpBoostFlights);
    }

    #endregion
    #region Exp

    public float GetExpProgress()
    {
      var expMax = GetExpTillNextLevel();

      return PlayerExpirience / expMax;
    }

    public float GetExpTillNextLevel()
    {
      return GetExpTillLevel(PlayerLevel + 1);
    }

    public float GetExpTillLevel(int level)
    {
      // Thresholds grow geometrically: level 2 needs 40, level 3 needs 40 × ExpMultiplier, level 4
      // needs 40 × ExpMultiplier², and so on.
      if (level == 1) return 0;
      float expMax = 40;
      for (var i = 2; i < level; i++)
      {
        expMax *= GameSettings.ExpMultiplier;
      }

      return expMax;
    }

    public void AddExp(float value)
    {
      // Loops so one large gain can cross several levels. Example, with ExpMultiplier 1.5 at level
      // 1 holding 30 XP and adding 50: 80 ≥ 40 raises the level to 2 with 40 carried over; then 40
      // < 60 ends the loop at level 2 with 40 XP.
      while (true)
      {
        PlayerExpirience += value;
        OnExpChangedSignal.Dispatch(PlayerExpirience);
        var expMax = GetExpTillNextLevel();
        if (PlayerExpirience >= expMax)
        {
          NewLevelReached = true;
          // The level is clamped at GameSettings.MaxPlayerLevel, and NewLevelReached stays set for
          // whoever reads it later.
          PlayerLevel = Mathf.Min(++PlayerLevel, GameSettings.MaxPlayerLevel);
          OnLevelChangedSignal.Dispatch(PlayerLevel);
          Save();
          // Experience is counted per level: the surplus over the threshold is re-added on the
          // next pass after the total resets to 0.
          value = PlayerExpirience - expMax;
          PlayerExpirience = 0;
        }
        else break;
      }
    }

    public bool IsXpBoostActive()
    {
      return XpBoostFlights > 0;
    }

    #endregion
    #region Planes

    public bool HasPlane(PlaneType pType)
    {
      return Planes.Find(data => data.Type == pType) != null;
    }

    public void AddPlaneToCollection(PlaneType pType)
    {
      // Owning a plane is idempotent; a duplicate type is ignored and nothing is saved.
      if (Planes.Find(data => data.Type == pType) != null) return;
      
      Planes.Add(new PlaneData(pType));
      Save();
    }

    public PlaneData GetSelectedPlaneData()
    {
      // Returns null if the selected plane type is not in the collection.
      return Planes.Find(data => data.Type == SelectedPlane);
    }

    public PlaneData GetPlaneData(PlaneType type)
    {
      return Planes.Find(data => data.Type == type);
    }

    #endregion
    #region MoneyBoost

    public void AddMoneyBoost(int value)
    {
      MoneyBoostFlights += value;
      Save();
      OnMoneyBoostChangedSignal.Dispatch(MoneyBoostFlights);
    }

    public bool IsMoneyBoostActive()
    {
      return MoneyBoostFlights > 0;
    }


    #endregion
    #region Money

    public bool SpendCommonMoney(int value)
    {
      // Spending fails without side effects when funds are short; on success, the spent amount is
      // also added to Score, which saves again.
      if (CommonMoney < value)
        return false;
      CommonMoney -= value;
      OnCommonMoneyChangedSignal.Dispatch(CommonMoney);
      Save();
      AddScore(value);
      return true;
    }

    public bool IsPremiumMoneyEnought(int value)
    {
      return PremiumMoney >= value;
    }

    public bool SpendPremiumMoney(int value)
    {
      if (!IsPremiumMoneyEnought(value))
        return false;
      PremiumMoney -= value;
      OnPremiumMoneyChangedSignal.Dispatch(PremiumMoney);
      Save();
      AddScore(value);
      // Premium changes also push to the cloud directly, not only through the deferred flag that
      // Save checks.
      SaveToCloud();
      return true;
    }

    public void AddCommonMoney(int i)
    {
      CommonMoney += i;
      Save();
      OnCommonMoneyChangedSignal.Dispatch(CommonMoney);
    }

    public void AddPremiumMoney(int value)
    {
      PremiumMoney += value;
      Save();
      OnPremiumMoneyChangedSignal.Dispatch(PremiumMoney);
      AddScore(value);
      SaveToCloud();
    }

    public void AddScore(int value)
    {
      Score += value;
      Save();
      OnScoreChangedSignal.Dispatch(Score);
    }

    #endregion
    #region Cloud

    public static void ShowSelectUI()
    {
      var savedGameClient = PlayGamesPlatform.Instance.SavedGame;
      // Shows Google Play's picker with up to 5 saves, no create option and deletion allowed; the
      // choice arrives in OnSavedGameSelected.
      savedGameClient.ShowSelectSavedGameUI("Select saved game",
                                                 5,
                                                false,
                                                true,
                                                OnSavedGameSelected);
    }

    public static void OnSavedGameSelected(SelectUIStatus status, ISavedGameMetadata game)
    {
      if (status == SelectUIStatus.SavedGameSelected)
      {
        _isLoading = true;
        // The chosen file may differ from GetFileName, so OnGameOpened will not write a pending
        // save into it while this load is running.
        OpenSavedGame(game.Filename);
      }
      else
      {
        Debug.LogErrorFormat("Failed to open game from cloud. Status: {0}", status);
      }
    }

    public static void LoadFromCloud()
    {
      _isLoading = true;
      OpenSavedGame(GetFileName());
    }

    public void SaveToCloud()
    {
      if (Application.isEditor)
        return;

      // Only one cloud save runs at a time; an overlapping request is deferred through
      // _requireSavingToCloud rather than dropped.
      if (_isSaving)
      {
        Debug.LogErrorFormat("Attempt to save to cloud, while already saving. Will save to cloud later");
        _requireSavingToCloud = true;
        return;
      }
      
      _isSaving = true;
      _requireSavingToCloud = false;
      OpenSavedGame(GetFileName());
    }

    private static string GetFileName()
    {
      return Instance.CloudFileName;
    }

    private void SaveToGame(ISavedGameMetadata game)
    {
      _isSaving = false;
      var jsonString = ToJson();
      var data = System.Text.Encoding.UTF8.GetBytes(jsonString);
      // Playtime comes from TimePlayed in seconds, and OpenSavedGame resolves conflicts by keeping
      // the longest playtime, so this value decides which copy wins.
      SaveGame(game, data, TimeSpan.FromSeconds(TimePlayed));
    }

    private static void OpenSavedGame(string filename)
    {
      var savedGameClient = PlayGamesPlatform.Instance.SavedGame;
      // Both save and load start here; what happens after the open depends on the flags read in
      // OnGameOpened.
      savedGameClient.OpenWithAutomaticConflictResolution(filename, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime, OnGameOpened);
    }

    /// <summary>
    /// The same callback serves saving and loading. _isSaving takes priority, except that while a
    /// load is pending only the cloud file itself is written; the data is read only while
    /// _isLoading is set, and otherwise a successful open does nothing. A failed open ends a save.
    /// </summary>
    protected static void OnGameOpened(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
      if (status == SavedGameRequestStatus.Success)
      {
        if (_isSaving && (!_isLoading || game.Filename == GetFileName()))
          Instance.SaveToGame(game);
        else if (_isLoading) 
          LoadGameData(game);
      }
      else
      {
        _isSaving = false;
        Debug.LogErrorFormat("Failed to open game from cloud. Status: {0}", status);
      }
    }

    private void SaveGame(ISavedGameMetadata game, byte[] savedData, TimeSpan totalPlaytime) {
      var savedGameClient = PlayGamesPlatform.Instance.SavedGame;

      SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder();
      builder = builder
        .WithUpdatedPlayedTime(totalPlaytime)
        .WithUpdatedDescription("Saved game at " + DateTime.Now);
      SavedGameMetadataUpdate updatedMetadata = builder.Build();
      // Commits the bytes with new playtime and description metadata; the outcome is only logged
      // in OnGameWritten.
      savedGameClient.CommitUpdate(game, updatedMetadata, savedData, OnGameWritten);
    }

    public void OnGameWritten(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
      if (status == SavedGameRequestStatus.Success)
      {
        Debug.Log("Game data saved to cloud");
      }
      else
      {
        Debug.LogErrorFormat("Failed to save game to cloud. Status: {0}", status);
      }
    }

    private static void LoadGameData(ISavedGameMetadata game)
    {
      ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
      savedGameClient.ReadBinaryData(game, OnGameDataLoaded);
    }

    protected static void OnGameDataLoaded(SavedGameRequestStatus status, byte[] data)
    {
      // Cleared before the status check, so a failed read also ends the loading state.
      _isLoading = false;
      if (status == SavedGameRequestStatus.Success) {
        Debug.Log("Game data loaded from cloud");
        string contents = System.Text.Encoding.UTF8.GetString (data);
        if (UseEncryption)
          contents = AES.Decrypt(contents, EncryptKey);
        // The current instance is replaced, and handlers on the old object's instance signals are
        // not moved over; the new data is then written to PlayerPrefs and announced.
        _instance = JsonDotNetConverter.To<UserPrefs>(contents);
        _instance.Save();
        OnPrefsLoadedSignal.Dispatch();
      }
      else
      {
        Debug.LogErrorFormat("Failed to load game from cloud. Status: {0}", status);
      }
    }

    #endregion
    #region Utilities

    private string ToJson()
    {
      // Produces the same encrypted text that SaveToPrefs stores locally and SaveToGame writes to
      // the cloud, so both copies are read back the same way.
      var str = JsonDotNetConverter.From(this);
      if (UseEncryption)
        str = AES.Encrypt(str, EncryptKey);
      return str;
    }

    private static string FromJson(string str)
    {
      if (UseEncryption)
        str = AES.Decrypt(str, EncryptKey);
      return str;
    }
    
    public void AddTimePlayed(int value)
    {
      // TimePlayed is treated as seconds by SaveToGame, and each call saves locally.
      TimePlayed += value;
      Save();
    }
    #endregion
  }
}
