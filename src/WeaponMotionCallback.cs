/*
 * Serializable data for timed motion events. Each MotionCallBack fires one locator event at a
 * point in a motion, MotionCallbacks groups these per motion, and WeaponMotionCallbacks holds
 * those groups plus the sound groups and looks them up by motion.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using LANRIVEX;

[Serializable]
public class MotionCallBack {
	
	public eLOCATOR m_locator;
	/// <summary>
	/// Seconds from the start of the motion. MotionBase fires the callback once the remaining time
	/// is at most the clip length minus m_time; for example, 0.5 on a 2.0 s clip fires when 1.5 s
	/// remain.
	/// </summary>
	public float 	m_time;
	
	public ushort 	id;
	public float	m_shotimpacttime;
	
	/// <summary>
	/// Makes each callback fire at most once per play. MotionBase clears it when m_motion changes
	/// away from this motion.
	/// </summary>
	public bool		isExec;
	public byte     effectScale;
	
	//---------------------------------------
	public MotionCallBack( eLOCATOR locator, float time ) {
		m_locator = locator;
		m_time = time;
		
		id = 0;
		
		isExec = false;

		// Defaults to 3 and is passed with id to EffectScaleExt.FromByte for EFFECT locators.
		effectScale = 3;
	}
	
	public override string ToString ( ) {
		return string.Format ("MotionCallBack:{0},{1},{2},{3}", m_locator, m_time , id, isExec);
	}
}


[Serializable]
public class MotionCallbacks {
	
	[SerializeField]
	private LANRIVEX.Units.eUNITMOTION motion;
	
	[SerializeField]
	private List<MotionCallBack> callbacks;
	
	public MotionCallbacks( LANRIVEX.Units.eUNITMOTION motion, List<MotionCallBack> callbacks ) {
		this.motion = motion;
		this.callbacks = callbacks;
	}
	
	public LANRIVEX.Units.eUNITMOTION Motion {
		get { return motion; }
	}
	
	public List<MotionCallBack> Callbacks {
		get { return callbacks; }
	}
	
}


[Serializable]
public class WeaponMotionCallbacks {

	[SerializeField]
	private byte	category;
	
	[SerializeField]
	private List<MotionCallbacks> motionCallbacks;
	
	[SerializeField]
	private List<MotionSoundCallbacks>	motionSoundCallbacks;
	
	public WeaponMotionCallbacks() : this( (byte)0 ) {}

	public WeaponMotionCallbacks( byte category ) {
		this.category = category;
		motionCallbacks = new List<MotionCallbacks>();
		motionSoundCallbacks = new List<MotionSoundCallbacks>();
	}
	
	public byte Category {
		get { return category; }
	}

	/// <summary>
	/// Lookups are linear scans. Get returns the first matching group, or null if none matches, and
	/// Add never replaces an existing group.
	/// </summary>
	public bool ContainsKey( LANRIVEX.Units.eUNITMOTION motion ) {
		return motionCallbacks.Exists( delegate(MotionCallbacks item) {
			return item.Motion == motion;
		});
	}

	public MotionCallbacks Get( LANRIVEX.Units.eUNITMOTION motion ) {
		return motionCallbacks.Find(delegate(MotionCallbacks item) {
			return item.Motion == motion;
		});
	}

	public void Add( LANRIVEX.Units.eUNITMOTION motion, List<MotionCallBack> callbacks ) {
		motionCallbacks.Add( new MotionCallbacks(motion, callbacks) );
	}

	public MotionSoundCallbacks GetSound( LANRIVEX.Units.eUNITMOTION motion ) {
		return motionSoundCallbacks.Find(delegate(MotionSoundCallbacks item) {
			return item.Motion == motion;
		});
	}

	public void AddSound( LANRIVEX.Units.eUNITMOTION motion, List<MotionSoundCallback> callbacks ) {
		motionSoundCallbacks.Add( new MotionSoundCallbacks(motion, callbacks) );
	}
}
