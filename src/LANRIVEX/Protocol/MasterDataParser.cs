/*
 * Declares a keyed record parsed from one text line, with a bool result, and a type that unpacks
 * itself from a BinaryUnpacker.
 */
using UnityEngine;
using LANRIVEX.Tables;
using LANRIVEX.Protocol;

public interface IMasterData
{
    string Key { get; }
    bool Parse(string line);
    string ToString();
}

namespace LANRIVEX.Protocol
{
    public interface IUnpackable
    {
        void Unpack(LANRIVEX.Units.BinaryUnpacker unpack);
    }
}
