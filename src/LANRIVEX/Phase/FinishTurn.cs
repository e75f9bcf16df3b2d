/*
 * Does nothing on entry or per frame, and reports finished on the first check.
 */
using UnityEngine;
using LANRIVEX.Controller;
using LANRIVEX.Task;
using LANRIVEX.Units;

namespace LANRIVEX.Phase{
public class FinishTurn : PhaseBase
{
	public FinishTurn() {}
	
	public void Awake()
	{
	}
	
	public void LateUpdate(){}

	public bool IsFinished(){ return true; }
}
}
