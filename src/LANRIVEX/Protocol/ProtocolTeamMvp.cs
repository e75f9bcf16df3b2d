/*
 * Holds one MVP record per lane and reports which award categories were won. Each Is property is
 * true when any of the three lanes has that flag set, and IsMvp is true when any category is. Each
 * Get method lists the lanes that hold a flag, in the order center, left, right. Pack and Unpack
 * handle the three records in that same lane order.
 */
using System.Collections.Generic;
using LANRIVEX.Units;

namespace LANRIVEX.Protocol
{
    public class ProtocolTeamMvp
    {
        public ProtocolArenaMvp center;
        public ProtocolArenaMvp left;
        public ProtocolArenaMvp right;
        public ProtocolTeamMvp()
        {
            this.center = new ProtocolArenaMvp();
            this.left = new ProtocolArenaMvp();
            this.right = new ProtocolArenaMvp();
        }
        public void Pack(BinaryPacker pack)
        {
            this.center.Pack(pack);
            this.left.Pack(pack);
            this.right.Pack(pack);
        }
        public void Unpack(BinaryUnpacker unpack)
        {
            this.center = new ProtocolArenaMvp();
            this.center.Unpack(unpack);
            this.left = new ProtocolArenaMvp();
            this.left.Unpack(unpack);
            this.right = new ProtocolArenaMvp();
            this.right.Unpack(unpack);
        }
        /// <summary>
        /// Combines the four category checks, so one flag in any lane is enough to make this true.
        /// </summary>
        public bool IsMvp
        {
            get {
                return (this.IsTotalDamage || this.IsTotalCrush || this.IsTotalRecovery || this.IsTotalGuard);
            }
        }
        public bool IsTotalDamage
        {
            get
            {
                return (this.center.totalDamage || this.left.totalDamage || this.right.totalDamage);
            }
        }
        /// <summary>
        /// Returns an empty list when no lane has the flag; for example, with only left and right
        /// set it returns LEFT then RIGHT.
        /// </summary>
        public List<eLANETYPE> GetTotalDamages()
        {
            List<eLANETYPE> result = new List<eLANETYPE>();
            if (this.center.totalDamage) result.Add(eLANETYPE.CENTER);
            if (this.left.totalDamage) result.Add(eLANETYPE.LEFT);
            if (this.right.totalDamage) result.Add(eLANETYPE.RIGHT);
            return result;
        }
        public bool IsTotalCrush
        {
            get
            {
                return (this.center.totalCrush || this.left.totalCrush || this.right.totalCrush);
            }
        }
        /// <summary>
        /// Same pattern as GetTotalDamages, for the crush flag.
        /// </summary>
        public List<eLANETYPE> GetTotalCrushs()
        {
            List<eLANETYPE> result = new List<eLANETYPE>();
            if (this.center.totalCrush) result.Add(eLANETYPE.CENTER);
            if (this.left.totalCrush) result.Add(eLANETYPE.LEFT);
            if (this.right.totalCrush) result.Add(eLANETYPE.RIGHT);
            return result;
        }
        public bool IsTotalRecovery
        {
            get
            {
                return (this.center.totalRecovery || this.left.totalRecovery || this.right.totalRecovery);
            }
        }
        /// <summary>
        /// Same pattern, for the recovery flag.
        /// </summary>
        public List<eLANETYPE> GetTotalRecoverys()
        {
            List<eLANETYPE> result = new List<eLANETYPE>();
            if (this.center.totalRecovery) result.Add(eLANETYPE.CENTER);
            if (this.left.totalRecovery) result.Add(eLANETYPE.LEFT);
            if (this.right.totalRecovery) result.Add(eLANETYPE.RIGHT);
            return result;
        }
        public bool IsTotalGuard
        {
            get
            {
                return (this.center.totalGuard || this.left.totalGuard || this.right.totalGuard);
            }
        }
        /// <summary>
        /// Same pattern, for the guard flag; a lane appears at most once.
        /// </summary>
        public List<eLANETYPE> GetTotalGuards()
        {
            List<eLANETYPE> result = new List<eLANETYPE>();
            if (this.center.totalGuard) result.Add(eLANETYPE.CENTER);
            if (this.left.totalGuard) result.Add(eLANETYPE.LEFT);
            if (this.right.totalGuard) result.Add(eLANETYPE.RIGHT);
            return result;
        }
    }
}
