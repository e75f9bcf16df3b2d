/*
 * Serializable sound events for a motion. Each entry plays a sound effect or a battle voice by id
 * once the motion reaches its Time, and MotionSoundCallbacks groups the entries per motion.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using LANRIVEX;

[Serializable]
public class MotionSoundCallback {
	
	public bool IsSE;
	public ushort Id;
	public float Time;
	
	/// <summary>
	/// Set when the sound plays so that it plays only once per motion. It is cleared when the
	/// motion changes.
	/// </summary>
	public bool isExec;
	
	public MotionSoundCallback( bool isSE, ushort id, float time ) {
		IsSE = isSE;
		Id = id;
		Time = time;
		
		isExec = false;
	}
}

[Serializable]
public class MotionSoundCallbacks {
	
	[SerializeField]
	private LANRIVEX.Units.eUNITMOTION motion;
	
	[SerializeField]
	private List<MotionSoundCallback> callbacks;
	
	public MotionSoundCallbacks( LANRIVEX.Units.eUNITMOTION motion, List<MotionSoundCallback> callbacks ) {
		this.motion = motion;
		this.callbacks = callbacks;
	}
	
	public LANRIVEX.Units.eUNITMOTION Motion {
		get { return motion; }
	}
	
	public List<MotionSoundCallback> Callbacks {
		get { return callbacks; }
	}
	
}
