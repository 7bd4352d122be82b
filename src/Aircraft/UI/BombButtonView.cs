/*
 * Shows one bomb type's icon and count as a button, keeps the count in step with the user prefs
 * bombs-changed signal, and fades the icon in or out on selection. The count only tracks changes
 * after Initialize runs, and the listener is dropped on destroy.
 */
using UnityEngine;

namespace Aircraft.UI
{
  public class BombButtonView : MonoBehaviour
  {
    [SerializeField]
    public UISprite Icon;
    [SerializeField]
    protected UILabel Counter;
      
    [HideInInspector]
    public BombType Bomb;
    [HideInInspector]
    public int Amount;

    private TweenAlpha _alphaTween;

    private void Awake()
    {
      _alphaTween = Icon.GetComponent<TweenAlpha>();
    }

    public void Initialize(BombType bType, int amount)
    {
      Amount = amount;
      Bomb = bType;
      Counter.text = Amount.ToString();
      // The sprite name is "Bomb" plus the enum name, e.g. BombSecond for BombType.Second.
      Icon.spriteName = "Bomb" + bType;
      UserPrefs.Instance.OnBombsChangedSignal.AddListener(OnValueChange);
    }

    private void OnDestroy()
    {
      UserPrefs.Instance.OnBombsChangedSignal.RemoveListener(OnValueChange);
    }

    private void OnValueChange(BombType type, int newValue)
    {
      // The signal reports changes for every bomb type, so other types are ignored here.
      if (type != Bomb)
      {
        return;
      }
      Amount = newValue;
      Counter.GetComponent<LabelCounterEffect>().SetValue(newValue);
    }

    public void SetSelected(bool isSelected)
    {
      if (isSelected)
      {
        _alphaTween.PlayForward();
      }
      else
      {
        _alphaTween.PlayReverse();
      }
    }
  }
}
