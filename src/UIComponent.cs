/*
 * Base MonoBehaviour whose virtual method returns a type label subclasses can override.
 */
using UnityEngine;

public class UIComponent : MonoBehaviour {

    public virtual string GetComponentType() { return "Component"; }

}
