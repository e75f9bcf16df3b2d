/*
 * Returns the interval entry stored at the interval enum's position in the array.
 */
using UnityEngine;
using LANRIVEX;

public class Art_CharacterIntervalInfoStages : MonoBehaviour {

    public CharacterInterval[] intervals;
    
    public CharacterInterval getInterval(LANRIVEX.Task.eINTERVALINDEX eIntervalIndex)
    {
        return intervals[(int)eIntervalIndex];
    }

}
