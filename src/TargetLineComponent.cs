/*
 * Forwards the start node, end node and arc height to the Art_TargetLine on the same object. The
 * component is fetched in Awake, so calls made before Awake find nothing to set.
 */
using UnityEngine;

public class TargetLineComponent : GameObjectListComponentBase
{
	public enum eObject : byte
	{
		START,
		END,
	}

	private Art_TargetLine component;

	protected override void Awake()
	{
		base.Awake();
		component = GetComponent<Art_TargetLine>();
	}
	
	public void SetNode( eObject node, GameObject value )
	{
		switch( node )
		{
		case eObject.START:		component.startNode = value; break;
		case eObject.END:		component.endNode	= value; break;
		}
	}

	public void SetArcHeight( float height )
	{
		component.arcHeight = height;
	}
}
