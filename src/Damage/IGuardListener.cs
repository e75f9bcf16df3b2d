/*
 * Its single method takes two byte IDs: the guardian first, then the one being guarded.
 */
namespace Damage
{
    /// <summary>
    /// かばう対象決定の通知先
    /// </summary>
    internal interface IGuardListener
    {
        void guardianDecided(byte guardian, byte guarded);
    }
}
