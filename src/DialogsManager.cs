using Aircraft.UI;
using UnityEngine;

/// <summary>
///   Handler to quickly call any GUI dialog.
/// </summary>
public abstract class DialogsManager : BaseDialogManager
{
  protected DialogsManager()
  {
  }

  /// <summary>
  ///   Shows dialog with a given GUI
  /// </summary>
  /// <param name="gui"></param>
  public static GameObject Show(GUIElements gui)
  {
    // Instantiation is delegated to the base manager; the returned object is the new dialog root.
    return Create(gui);
  }

  /// <summary>
  ///   Shows dialog with a given GUI and returns it's component
  /// </summary>
  /// <returns></returns>
  public static T Show<T>(GUIElements gui) where T : MonoBehaviour
  {
    // Returns null if the dialog root lacks a component of type T, and the caller's chained call
    // then fails.
    GameObject instance = Show(gui);
    return instance.GetComponent<T>();
  }
}
