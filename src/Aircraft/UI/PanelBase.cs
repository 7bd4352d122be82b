/*
 * Show and Hide contract for panels such as the main menu.
 */
using UnityEngine;

namespace Aircraft.UI
{
    public abstract class PanelBase : MonoBehaviour
    {
        public abstract void Show();
        public abstract void Hide();
    }
}
