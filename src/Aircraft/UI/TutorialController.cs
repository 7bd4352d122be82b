/*
 * Steps the flight tutorial through three buttons using stored flags: speed boost, then bomb, then
 * fuel. Each step moves a marker circle onto the button and hooks its click. The click handler
 * unhooks itself, sets and saves the flag, then starts the next step. The fuel step waits in
 * Update until the fuel bar drops to 0.25 or below.
 */
using UnityEngine;

namespace Aircraft.UI
{
  /// <summary>
  ///   Helper for flight tutorial, that walks player through the boost, bomb and fuel buttons one by one
  /// </summary>
  public class TutorialController : MonoBehaviour
  {
    [SerializeField] protected GameObject Circle;
    [SerializeField] protected UIButton SpeedBoostBtn;
    [SerializeField] protected UIButton BombBtn;
    [SerializeField] protected UIButton FuelBtn;
    [SerializeField] protected UIProgressBar FuelBar;

    private bool _fuelActive;

    private void Start()
    {
      UserPrefs userPrefs = UserPrefs.Instance;
      if (!userPrefs.SpeedBoostTutorialShown)
      {
        ShowSpeedTutorial();
        return;
      }
      if (!userPrefs.BombTutorialShown)
      {
        ShowBombTutorial();
        return;
      }
      // Both earlier steps are done, so the circle hides and fuel watching begins.
      HideCircle();
      _fuelActive = true;
      if (userPrefs.FuelTutorialShown)
      {
        // Disabling stops Update, so the fuel step is never shown again.
        enabled = false;
      }
    }

    private void Update()
    {
      // This fires only once, because the flag is cleared right after the tutorial shows.
      if (!_fuelActive || FuelBar.value > 0.25f)
      {
        return;
      }
      ShowFuelTutorial();
      _fuelActive = false;
    }

    private void HideCircle()
    {
      Circle.SetActive(false);
    }

    private void ShowCircle(UIButton btn, EventDelegate.Callback onPressed)
    {
      EventDelegate.Add(btn.onClick, onPressed);
      // The circle is placed at the button's world position.
      Circle.transform.position = btn.transform.position;
      Circle.SetActive(true);
    }

    protected void OnSpeedBoostPressed()
    {
      EventDelegate.Remove(SpeedBoostBtn.onClick, OnSpeedBoostPressed);
      ShowBombTutorial();
      // The flag is saved after the bomb step is already showing, so a restart before the bomb
      // click resumes at the bomb step.
      UserPrefs.Instance.SpeedBoostTutorialShown = true;
      UserPrefs.Instance.Save();
    }

    private void OnBombPressed()
    {
      EventDelegate.Remove(BombBtn.onClick, OnBombPressed);
      // The fuel tutorial waits in Update until fuel runs low, as in Start.
      UserPrefs.Instance.BombTutorialShown = true;
      UserPrefs.Instance.Save();
      HideCircle();
      _fuelActive = true;
    }

    private void OnFuelPressed()
    {
      EventDelegate.Remove(FuelBtn.onClick, OnFuelPressed);
      HideCircle();
      enabled = false;
      UserPrefs.Instance.FuelTutorialShown = true;
      UserPrefs.Instance.Save();
    }

    private void ShowSpeedTutorial()
    {
      ShowCircle(SpeedBoostBtn, OnSpeedBoostPressed);
    }

    private void ShowBombTutorial()
    {
      ShowCircle(BombBtn, OnBombPressed);
    }

    private void ShowFuelTutorial()
    {
      ShowCircle(FuelBtn, OnFuelPressed);
    }
  }
}
