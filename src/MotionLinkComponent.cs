/*
 * Stores, per weapon category, the motion callbacks and motion paths of a unit in serialized
 * lists. The setters look up the entry for a category and create it if it is absent. The overloads
 * without a category use category 0. HasWeaponMotion and both getters search by category, and the
 * getters return null when no entry matches.
 */
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX.Units;

public class MotionLinkComponent : MonoBehaviour
{
    public const byte DefaultWeaponCatetory = 0;
    [SerializeField] List<WeaponMotionCallbacks> weaponsMotionCollbacks = new List<WeaponMotionCallbacks>();
    [SerializeField] List<WeaponMotionPaths> weaponsMotionPaths = new List<WeaponMotionPaths>();


    /// <summary>
    /// Adds without checking for an existing entry. A second call adds duplicates, and later
    /// lookups find only the first.
    /// </summary>
    public void RegisterCategory(byte category)
    {
        weaponsMotionCollbacks.Add(new WeaponMotionCallbacks(category));
        weaponsMotionPaths.Add(new WeaponMotionPaths(category));
    }

    /// <summary>
    /// For example, the first call for category 2 creates an entry holding this motion. Later calls
    /// for category 2 add to that same entry.
    /// </summary>
    public void SetMotionCallback(byte category, eUNITMOTION motion, List<MotionCallBack> list)
    {
        var item = this.weaponsMotionCollbacks.Find(x => x.Category == category);
        if (item != null)
        {
            item.Add(motion, list);
        }
        else
        {
            item = new WeaponMotionCallbacks(category);
            item.Add(motion, list);
            this.weaponsMotionCollbacks.Add(item);
        }
    }

    public void SetMotionCallback(eUNITMOTION motion, List<MotionCallBack> list)
    {
        SetMotionCallback(DefaultWeaponCatetory, motion, list);
    }

    public void SetMotionPath(byte category, eUNITMOTION motion, List<PathData> list)
    {
        var item = this.weaponsMotionPaths.Find(x => x.Category == category);
        if (item != null)
        {
            item.Add(motion, list);
        }
        else
        {
            item = new WeaponMotionPaths(category);
            item.Add(motion, list);
            this.weaponsMotionPaths.Add(item);
        }
    }

    public void SetMotionPath(eUNITMOTION motion, List<PathData> list)
    {
        SetMotionPath(DefaultWeaponCatetory, motion, list);
    }


    /// <summary>
    /// Reuses or creates the callback entry for the category, then adds each motion's sound list to
    /// it. The second Find returns the entry just added because none matched before.
    /// </summary>
    public void SetMotionSoundCallback(byte category, Dictionary<eUNITMOTION, List<MotionSoundCallback>> list)
    {
        var item = this.weaponsMotionCollbacks.Find(x => x.Category == category);
        if (item == null)
        {
            item = new WeaponMotionCallbacks(category);
            this.weaponsMotionCollbacks.Add(item);
            item = this.weaponsMotionCollbacks.Find(x => x.Category == category);
        }
        foreach (var l in list)
        {
            item.AddSound(l.Key, l.Value);
        }
    }


    /// <summary>
    /// Checks only the callback list. A category with paths but no callbacks counts as absent.
    /// </summary>
    public bool HasWeaponMotion(byte category)
    {
        return weaponsMotionCollbacks.Exists(item => item.Category == category);
    }

    public WeaponMotionCallbacks GetMotionCallback(byte category)
    {
        return this.weaponsMotionCollbacks.Find(item => item.Category == category);
    }

    /// <summary>
    /// A category set only through SetMotionCallback has no path entry, so this returns null for
    /// it.
    /// </summary>
    public WeaponMotionPaths GetMotionPath(byte category)
    {
        return this.weaponsMotionPaths.Find(item => item.Category == category);
    }
}
