/*
 * Describes each lane group's positions as three yaw angles with matching offsets, one each for
 * center, left and right. getLanePosInfo returns the raw offset and yaw for one direction.
 * getWorldTransform instead rotates the offset by that yaw plus a half turn and composes the
 * facing with it. Art_LanePosInfoStages holds the groups and returns one per lane enum.
 */
using UnityEngine;
using LANRIVEX;

[System.Serializable]
public class LaneGroupPosInfo {
	public	string	name;
	public	float	angleCenter;
	public	Vector3	offsetPosCenter;
	public	float	angleLeft;
	public	Vector3	offsetPosLeft;
	public	float	angleRight;
	public	Vector3	offsetPosRight;

	public	LanePosInfo	getLanePosInfo(string direction) {
		LanePosInfo posInfo = new LanePosInfo();
		posInfo.name = this.name + "_" + direction;
		// Any string other than these three exact values still builds the name, but this method
		// leaves pos and angle unset.
		if (direction == "center") {
			posInfo.pos	= this.offsetPosCenter;
			posInfo.angle = new Vector3(0.0f, this.angleCenter, 0.0f);
		} else if (direction == "left") {
			posInfo.pos = this.offsetPosLeft;
			posInfo.angle = new Vector3(0.0f, this.angleLeft, 0.0f);
		} else if (direction == "right") {
			posInfo.pos = this.offsetPosRight;
			posInfo.angle = new Vector3(0.0f, this.angleRight, 0.0f);
		}
		return posInfo;
	}

	public	LanePosInfo getWorldTransform(string player) {
		LanePosInfo posInfo = new LanePosInfo();
		posInfo.name = this.name;
		Quaternion rotate;
		if (player == "center") {
			//Posの回転
			posInfo.pos	= this.offsetPosCenter;
			posInfo.angle = new Vector3(0.0f, 180.0f, 0.0f);
			// The extra half turn moves the offset to the opposite side: with angleCenter 0, an
			// offset (0,0,5) becomes (0,0,-5). The 180 degree facing adds another half turn, so
			// the returned yaw equals angleCenter modulo 360.
			rotate = Quaternion.Euler(new Vector3(0.0f, this.angleCenter + 180.0f, 0.0f));
			posInfo.pos = rotate * posInfo.pos;
			posInfo.angle = (rotate * Quaternion.Euler(posInfo.angle)).eulerAngles;
		}else if (player == "right") {
			//Posの回転
			posInfo.pos	= this.offsetPosRight;
			posInfo.angle = new Vector3(0.0f, 180.0f, 0.0f);
			rotate = Quaternion.Euler(new Vector3(0.0f, this.angleRight + 180.0f, 0.0f));
			posInfo.pos = rotate * posInfo.pos;
			posInfo.angle = (rotate * Quaternion.Euler(posInfo.angle)).eulerAngles;
		} else if (player == "left") {
			//Posの回転
			posInfo.pos	= this.offsetPosLeft;
			posInfo.angle = new Vector3(0.0f, 180.0f, 0.0f);
			rotate = Quaternion.Euler(new Vector3(0.0f, this.angleLeft + 180.0f, 0.0f));
			posInfo.pos = rotate * posInfo.pos;
			posInfo.angle = (rotate * Quaternion.Euler(posInfo.angle)).eulerAngles;
		}
		return posInfo;
	}
}

public class Art_LanePosInfoStages : MonoBehaviour {

    public LaneGroupPosInfo[] laneGroupPosInfos;

    public int intervalGroupId; //時間管理のグループId

    public LaneGroupPosInfo getLaneGroupPosInfo(LANRIVEX.Task.eLANEINDEX eLaneIndex)
    {
        // An enum value at or beyond the array length throws IndexOutOfRangeException.
        return laneGroupPosInfos[(int)eLaneIndex];
    }

    [ContextMenu("DEBUG")]
    public virtual void DEBUG(){
	}
}
