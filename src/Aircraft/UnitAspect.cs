/*
 * Base for unit behaviours that Unit switches together; SetActive only enables or disables the
 * component, and subclasses add their own work.
 */
using UnityEngine;

namespace Aircraft
{
    public class UnitAspect : SceneElementBase
    {
        public virtual void SetActive(bool isActive)
        {
            enabled = isActive;
        }
    }
}
