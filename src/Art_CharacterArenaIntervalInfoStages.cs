/*
 * Returns the arena interval entry stored at the given interval enum's position in the array.
 */
using UnityEngine;
using LANRIVEX;

public class Art_CharacterArenaIntervalInfoStages : MonoBehaviour {

    public CharacterArenaInterval[] intervals;

    public CharacterArenaInterval getInterval(LANRIVEX.Task.eINTERVALINDEX eIntervalIndex)
    {
        return intervals[(int)eIntervalIndex];
    }

}
