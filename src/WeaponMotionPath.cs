/*
 * Serializable path samples for motions, each holding a time, a frame and a percent. MotionPaths
 * groups samples per motion, and WeaponMotionPaths collects those groups and looks them up by
 * motion.
 */
using System;
using System.Collections.Generic;
using System.Xml.Schema;
using System.Xml.Serialization;

using UnityEngine;

using LANRIVEX;

[Serializable]
public class PathData {
	public float	m_time;
	public ushort	m_frame;
	public float	m_percent;

	public PathData( float time, ushort frame, float percent ) {
		m_time = time;
		m_frame = frame;
		m_percent = percent;
	}

	public override string ToString ( ) {
		return string.Format ("MotionCallBack:{0},{1},{2}", m_time, m_frame , m_percent);
	}
}

[Serializable]
public class MotionPaths {
	
	[SerializeField]
	private LANRIVEX.Units.eUNITMOTION motion;
	
	[SerializeField]
	private List<PathData> paths;
	
	public MotionPaths( LANRIVEX.Units.eUNITMOTION motion, List<PathData> paths ) {
		this.motion = motion;
		// The list is stored by reference, so later changes to the caller's list show through
		// Paths.
		this.paths = paths;
	}
	
	public LANRIVEX.Units.eUNITMOTION Motion {
		get { return motion; }
	}

	public List<PathData> Paths {
		get { return paths; }
	}
}

[Serializable]
public class WeaponMotionPaths {
	
	[SerializeField]
	private byte	category;
	
	[SerializeField]
	private List<MotionPaths> motionPaths;
	
	public WeaponMotionPaths() : this( (byte)0 ) {}
	
	public WeaponMotionPaths( byte category ) {
		this.category = category;
		motionPaths = new List<MotionPaths>();
	}
	
	public byte Category {
		get { return category; }
	}

	/// <summary>
	/// Lookups scan the list in order. Get returns the first group whose motion matches, or null
	/// when none does. Add appends without checking for an existing group, so Get never finds a
	/// later duplicate.
	/// </summary>
	public bool ContainsKey( LANRIVEX.Units.eUNITMOTION motion ) {
		return motionPaths.Exists( delegate(MotionPaths item) {
			return item.Motion == motion;
		});
	}
	
	public MotionPaths Get( LANRIVEX.Units.eUNITMOTION motion ) {
		return motionPaths.Find(delegate(MotionPaths item) {
			return item.Motion == motion;
		});
	}
	
	public void Add( LANRIVEX.Units.eUNITMOTION motion, List<PathData> paths ) {
		motionPaths.Add( new MotionPaths(motion, paths) );
	}
}
