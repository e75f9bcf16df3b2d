/*
 * Picks the scale for a mark category: 1 sword, 2 spear, 3 smash, otherwise NORMAL.
 */
namespace Damage {
public struct DamageScale {
public eDAMAGESCALE sword;
public eDAMAGESCALE smash;
public eDAMAGESCALE spear;

public eDAMAGESCALE getDamageScale( byte markCategory){
    switch (markCategory){
    case 1: return sword;
    case 3: return smash;
    case 2: return spear;
    default:return eDAMAGESCALE.NORMAL;
    }
}
}
}
