/*
 * Mirrors another progress bar's value onto this object's bar every frame.
 */
using UnityEngine;

namespace Aircraft.UI
{
  [RequireComponent(typeof (UIProgressBar))]
  public class ProgressBarDuplicator : MonoBehaviour
  {
    [SerializeField]
    protected UIProgressBar TargetBar;

    protected UIProgressBar CachedBar;

    private void Start()
    {
      CachedBar = GetComponent<UIProgressBar>();

      Sync();
    }

    private void Update()
    {
      Sync();
    }

    private void Sync()
    {
      // Skips the write when the values are nearly equal, so the bar is only set on a real change.
      if (Mathf.Approximately(CachedBar.value, TargetBar.value))
      {
        return;
      }
      CachedBar.value = TargetBar.value;
    }
  }
}
