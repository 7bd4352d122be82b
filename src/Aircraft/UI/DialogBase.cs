/*
 * Dialog base whose Close notifies listeners and then destroys its own game object.
 */
using strange.extensions.signal.impl;
using UnityEngine;

namespace Aircraft.UI
{
  public class DialogBase : MonoBehaviour
  {
    public Signal OnCloseSignal = new Signal();

    public virtual void Close()
    {
      OnCloseSignal.Dispatch();
      Destroy(gameObject);
    }
  }
}
