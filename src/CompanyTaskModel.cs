/*
 * Lists the company screen's tab states; each value is the key for one UI controller in
 * CompanyTaskView.
 */
using LANRIVEX;
using LANRIVEX.Tables;

public class CompanyTaskModel
{
	public enum UIStateType
	{ 
		Friend = 0,
		Guild,
		TeamHistory,
		BlockList,
	}
}
