/*
 * Defines the binary message bodies for an arena battle exchange: requests and responses, client
 * sends, server pushes, and the small nested records they embed. Each message class derives from
 * ProtocolBase. Its Pack stamps a fixed id into base.pid and writes its fields through
 * BinaryPacker, and its Unpack reads the same fields back from BinaryUnpacker in exactly the same
 * order. Nested records have their own Pack/Unpack and are written inline by their container, so a
 * message's layout is the depth-first sequence of its fields. Unpack allocates fresh nested
 * objects rather than filling existing ones, and lists carry a count ahead of their items. Some
 * classes add read-only helpers that cast raw lane or position bytes to enums, decode a
 * MessagePack payload, or format the message as text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LANRIVEX.Api;
using LANRIVEX.Units;
using Belterio.Serialization;
using Damage;


namespace LANRIVEX.Protocol {
    /// <summary>
    /// Message id 17 carrying two local NPC ids, written from-then-to. It has the same field layout
    /// as ProtocolArenaPushReservedTarget (id 15), so only pid tells the two apart.
    /// </summary>
    public class ProtocolArenaPushDecidedTarget:ProtocolBase {
        public byte fromLocalNpcId ;
        public byte toLocalNpcId ;
        /// <summary>
        /// Leaves both ids at their default of 0, so packing an untouched instance sends two zero
        /// ids.
        /// </summary>
        public ProtocolArenaPushDecidedTarget() {
        }
        /// <summary>
        /// Hands the raw bytes to ProtocolBase; this body assigns nothing, so any field values come
        /// from what the base constructor does with pd. The same pattern repeats in every message
        /// class below.
        /// </summary>
        public ProtocolArenaPushDecidedTarget(System.Byte[] pd):base(pd){ 
        }
        /// <summary>
        /// pid is assigned only when Pack runs, so any value placed on pid before packing is
        /// overwritten with 17.
        /// </summary>
        public override void Pack(LANRIVEX.Units.BinaryPacker pack ) {
            base.pid = 17;
            pack.PackU8(fromLocalNpcId);
            pack.PackU8(toLocalNpcId);
        }
        /// <summary>
        /// Must read in the same order Pack writes; swapping these two lines would silently
        /// exchange from and to on the receiving side.
        /// </summary>
        public override void Unpack(LANRIVEX.Units.BinaryUnpacker unpack) {
            fromLocalNpcId = unpack.GetU8();
            toLocalNpcId = unpack.GetU8();
        }
    }

    /// <summary>
    /// Message id 13 holding two ProtocolTeamTurnStart blocks, A then B. Unlike
    /// ProtocolArenaPushTurnStart (id 30), it has no leading turn byte.
    /// </summary>
    public class ProtocolArenaPushFirstTurnStart : ProtocolBase {
        public ProtocolTeamTurnStart teamA ;
        public ProtocolTeamTurnStart teamB ;
        /// <summary>
        /// Allocates both teams up front so Pack can call teamA.Pack and teamB.Pack without a null
        /// check.
        /// </summary>
        public ProtocolArenaPushFirstTurnStart() {
            teamA = new ProtocolTeamTurnStart();
            teamB = new ProtocolTeamTurnStart();
        }
        public ProtocolArenaPushFirstTurnStart(System.Byte[] pd):base(pd){ 
        }public override void Pack(LANRIVEX.Units.BinaryPacker pack ) {
            base.pid = 13;
            teamA.Pack(pack);
            teamB.Pack(pack);
        }
        /// <summary>
        /// Replaces teamA and teamB with new instances before reading, so nothing from a previous
        /// Unpack or from objects the caller attached survives.
        /// </summary>
        public override void Unpack(LANRIVEX.Units.BinaryUnpacker unpack) {
            teamA = new ProtocolTeamTurnStart();
            teamA.Unpack(unpack);
            teamB = new ProtocolTeamTurnStart();
            teamB.Unpack(unpack);
        }
    }

    /// <summary>
    /// Message id 27 combining turn counters, both teams' next-turn state, damage info, a cost byte
    /// and command info in one body.
    /// </summary>
    public class ProtocolArenaPushNextTurn : ProtocolBase {
        public byte turn ;
        public byte nextTurn ;
        public ProtocolTeamNextTurn teamA ;
        public ProtocolTeamNextTurn teamB ;
        public ProtocolDamageInfoArena damageInfo ;
        public byte cost ;
        public ProtocolCommandInfo commands ;
        /// <summary>
        /// Creates every nested object so a freshly built instance can be packed as-is; the two
        /// turn bytes and cost start at 0.
        /// </summary>
        public ProtocolArenaPushNextTurn() {
            teamA = new ProtocolTeamNextTurn();
            teamB = new ProtocolTeamNextTurn();
            damageInfo = new ProtocolDamageInfoArena();
            commands = new ProtocolCommandInfo();
        }
        public ProtocolArenaPushNextTurn(System.Byte[] pd):base(pd){ 
        }
        /// <summary>
        /// Wire order is turn, nextTurn, teamA, teamB, damageInfo, cost, commands. cost sits
        /// between two nested blocks, so the reader has to consume damageInfo completely before the
        /// cost byte lines up.
        /// </summary>
        public override void Pack(LANRIVEX.Units.BinaryPacker pack ) {
            base.pid = 27;
            pack.PackU8(turn);
            pack.PackU8(nextTurn);
            teamA.Pack(pack);
            teamB.Pack(pack);
            damageInfo.Pack(pack);
            pack.PackU8(cost);
            commands.Pack(pack);
        }
        /// <summary>
        /// Mirrors Pack step for step. Any change to the order or the field types on one side must
        /// be made on the other, or every field after the change is misread.
        /// </summary>
        public override void Unpack(LANRIVEX.Units.BinaryUnpacker unpack) {
            turn = unpack.GetU8();
            nextTurn = unpack.GetU8();
            teamA = new ProtocolTeamNextTurn();
            teamA.Unpack(unpack);
            teamB = new ProtocolTeamNextTurn();
            teamB.Unpack(unpack);
            damageInfo = new ProtocolDamageInfoArena();
            damageInfo.Unpack(unpack);
            cost = unpack.GetU8();
            commands = new ProtocolCommandInfo();
            commands.Unpack(unpack);
        }
    }

    /// <summary>
    /// Message id 19 whose whole body is a counted list of character skills through
    /// ProtocolCommands.
    /// </summary>
    public class ProtocolArenaPushReservedCommands : ProtocolBase {
        public ProtocolCommands commands ;
        public ProtocolArenaPushReservedCommands() {
            commands = new ProtocolCommands();
        }
        public ProtocolArenaPushReservedCommands(System.Byte[] pd):base(pd){ 
        }
        public override void Pack(LANRIVEX.Units.BinaryPacker pack ) {
            base.pid = 19;
            commands.Pack(pack);
        }
        public override void Unpack(LANRIVEX.Units.BinaryUnpacker unpack) {
            commands = new ProtocolCommands();
            commands.Unpack(unpack);
        }
    }

    /// <summary>
    /// Message id 15 with the same from/to local NPC id layout as ProtocolArenaPushDecidedTarget
    /// (id 17).
    /// </summary>
    public class ProtocolArenaPushReservedTarget : ProtocolBase {
        public byte fromLocalNpcId ;
        public byte toLocalNpcId ;
        public ProtocolArenaPushReservedTarget() {
        }
        public ProtocolArenaPushReservedTarget(System.Byte[] pd):base(pd){ 
        }public override void Pack(LANRIVEX.Units.BinaryPacker pack ) {
            base.pid = 15;
            pack.PackU8(fromLocalNpcId);
            pack.PackU8(toLocalNpcId);
        }
        public override void Unpack(LANRIVEX.Units.BinaryUnpacker unpack) {
            fromLocalNpcId = unpack.GetU8();
            toLocalNpcId = unpack.GetU8();
        }
    }

    /// <summary>
    /// Message id 36 with a single local NPC id byte.
    /// </summary>
    public class ProtocolArenaPushShuffle : ProtocolBase {
        public byte localNpcId ;
        public ProtocolArenaPushShuffle() {
        }
        public ProtocolArenaPushShuffle(System.Byte[] pd):base(pd){ 
        }public override void Pack(LANRIVEX.Units.BinaryPacker pack ) {
            base.pid = 36;
            pack.PackU8(localNpcId);
        }
        public override void Unpack(LANRIVEX.Units.BinaryUnpacker unpack) {
            localNpcId = unpack.GetU8();
        }
    }

    /// <summary>
    /// Message id 25. The order is turn, then damageInfo, then teamA and teamB, which differs from
    /// ProtocolArenaPushNextTurn, where the teams come before damageInfo.
    /// </summary>
    public class ProtocolArenaPushTurnEnd : ProtocolBase {
        public byte turn ;
        public ProtocolDamageInfoArena damageInfo ;
        public ProtocolTeamTurnEnd teamA ;
        public ProtocolTeamTurnEnd teamB ;
        public ProtocolArenaPushTurnEnd() {
            damageInfo = new ProtocolDamageInfoArena();
            teamA = new ProtocolTeamTurnEnd();
            teamB = new ProtocolTeamTurnEnd();
        }
        public ProtocolArenaPushTurnEnd(System.Byte[] pd):base(pd){ 
        }
        public override void Pack(LANRIVEX.Units.BinaryPacker pack ) {
            base.pid = 25;
            pack.PackU8(turn);
            damageInfo.Pack(pack);
            teamA.Pack(pack);
            teamB.Pack(pack);
        }
        /// <summary>
        /// Reads turn first and then rebuilds the three nested blocks in Pack's order, each as a
        /// new instance.
        /// </summary>
        public override void Unpack(LANRIVEX.Units.BinaryUnpacker unpack) {
            turn = unpack.GetU8();
            damageInfo = new ProtocolDamageInfoArena();
            damageInfo.Unpack(unpack);
            teamA = new ProtocolTeamTurnEnd();
            teamA.Unpack(unpack);
            teamB = new ProtocolTeamTurnEnd();
            teamB.Unpack(unpack);
        }
    }

    /// <summary>
    /// Message id 30. The same team blocks as ProtocolArenaPushFirstTurnStart, preceded by a turn
    /// byte.
    /// </summary>
    public class ProtocolArenaPushTurnStart : ProtocolBase {
        public byte turn ;
        public ProtocolTeamTurnStart teamA ;
        public ProtocolTeamTurnStart teamB ;
        public ProtocolArenaPushTurnStart() {
            teamA = new ProtocolTeamTurnStart();
            teamB = new ProtocolTeamTurnStart();
        }
        public ProtocolArenaPushTurnStart(System.Byte[] pd):base(pd){ 
        }public override void Pack(LANRIVEX.Units.BinaryPacker pack ) {
            base.pid = 30;
            pack.PackU8(turn);
            teamA.Pack(pack);
            teamB.Pack(pack);
        }
        public override void Unpack(LANRIVEX.Units.BinaryUnpacker unpack) {
            turn = unpack.GetU8();
            teamA = new ProtocolTeamTurnStart();
            teamA.Unpack(unpack);
            teamB = new ProtocolTeamTurnStart();
            teamB.Unpack(unpack);
        }
    }

    /// <summary>
    /// Message id 29 carrying two turn bytes, current then next.
    /// </summary>
    public class ProtocolArenaPushWaitNextTurn : ProtocolBase {
        public byte currentTurn ;
        public byte nextTurn ;
        public ProtocolArenaPushWaitNextTurn() {
        }
        public ProtocolArenaPushWaitNextTurn(System.Byte[] pd):base(pd){ 
        }
        public override void Pack(LANRIVEX.Units.BinaryPacker pack ) {
            base.pid = 29;
            pack.PackU8(currentTurn);
            pack.PackU8(nextTurn);
        }
        public override void Unpack(LANRIVEX.Units.BinaryUnpacker unpack) {
            currentTurn = unpack.GetU8();
            nextTurn = unpack.GetU8();
        }
    }

    /// <summary>
    /// Message id 22 with a turn byte and a lane byte. The lane stays a raw byte here, with no enum
    /// helper.
    /// </summary>
    public class ProtocolArenaRequestBet : ProtocolBase {
        public byte turn ;
        public byte lane ;
        public ProtocolArenaRequestBet() {
        }
        public ProtocolArenaRequestBet(System.Byte[] pd):base(pd){ 
        }public override void Pack(LANRIVEX.Units.BinaryPacker pack ) {
            base.pid = 22;
            pack.PackU8(turn);
            pack.PackU8(lane);
        }
        public override void Unpack(LANRIVEX.Units.BinaryUnpacker unpack) {
            turn = unpack.GetU8();
            lane = unpack.GetU8();
        }
    }

    /// <summary>
    /// Message id 10 with a friend code string followed by a 32-bit group id. The string is written
    /// through PackString; what it does with a null friendCode depends on BinaryPacker.
    /// </summary>
    public class ProtocolArenaRequestJoinRoom : ProtocolBase {
        public string friendCode ;
        public uint groupId ;
        public ProtocolArenaRequestJoinRoom() {
        }
        public ProtocolArenaRequestJoinRoom(System.Byte[] pd):base(pd){ 
        }public override void Pack(LANRIVEX.Units.BinaryPacker pack ) {
            base.pid = 10;
            pack.PackString(friendCode);
            pack.PackU32(groupId);
        }
        public override void Unpack(LANRIVEX.Units.BinaryUnpacker unpack) {
            friendCode = unpack.GetString();
            groupId = unpack.GetU32();
        }
    }

    /// <summary>
    /// Message id 37 with the same layout as ProtocolArenaRequestJoinRoom (id 10); only pid
    /// differs.
    /// </summary>
    public class ProtocolArenaRequestRejoinRoom : ProtocolBase {
        public string friendCode ;
        public uint groupId ;
        public ProtocolArenaRequestRejoinRoom() {
        }
        public ProtocolArenaRequestRejoinRoom(System.Byte[] pd):base(pd){ 
        }
        public override void Pack(LANRIVEX.Units.BinaryPacker pack ) {
            base.pid = 37;
            pack.PackString(friendCode);
            pack.PackU32(groupId);
        }
        public override void Unpack(LANRIVEX.Units.BinaryUnpacker unpack) {
            friendCode = unpack.GetString();
            groupId = unpack.GetU32();
        }
    }

    /// <summary>
    /// Message id 23 with a success flag followed by a lane byte. Both are always present on the
    /// wire, whatever the flag holds.
    /// </summary>
    public class ProtocolArenaResponseBet : ProtocolBase {
        public bool success ;
        public byte lane ;
        public ProtocolArenaResponseBet() {
        }
        public ProtocolArenaResponseBet(System.Byte[] pd):base(pd){ 
        }public override void Pack(LANRIVEX.Units.BinaryPacker pack ) {
            base.pid = 23;
            pack.PackBool(success);
            pack.PackU8(lane);
        }
        public override void Unpack(LANRIVEX.Units.BinaryUnpacker unpack) {
            success = unpack.GetBool();
            lane = unpack.GetU8();
        }
    }

    /// <summary>
    /// Message id 11 answering a join request. It carries a result code and group id, then stage,
    /// turn flag, both teams, command info and damage info.
    /// </summary>
    public class ProtocolArenaResponseJoinRoom : ProtocolBase {
        public byte result ;
        public uint groupId ;
        public ushort masterStageId ;
        public bool isFirstTurn ;
        public ProtocolTeam teamA ;
        public ProtocolTeam teamB ;
        public ProtocolCommandInfo commandInfo ;
        public ProtocolDamageInfoArena damageInfo ;
        /// <summary>
        /// Allocates all four nested objects. This matters on receive: Unpack skips them when
        /// result is nonzero, so these empty instances are what remains.
        /// </summary>
        public ProtocolArenaResponseJoinRoom() {
            teamA = new ProtocolTeam();
            teamB = new ProtocolTeam();
            commandInfo = new ProtocolCommandInfo();
            damageInfo = new ProtocolDamageInfoArena();
        }
        public ProtocolArenaResponseJoinRoom(System.Byte[] pd):base(pd){ 
        }
        /// <summary>
        /// Pack writes every field whatever result holds; only Unpack treats result as a switch.
        /// </summary>
        public override void Pack(LANRIVEX.Units.BinaryPacker pack ) {
            base.pid = 11;
            pack.PackU8(result);
            pack.PackU32(groupId);
            pack.PackU16(masterStageId);
            pack.PackBool(isFirstTurn);
            teamA.Pack(pack);
            teamB.Pack(pack);
            commandInfo.Pack(pack);
            damageInfo.Pack(pack);
        }
        /// <summary>
        /// result is read first and gates everything after groupId. With result 0, the stage id,
        /// first-turn flag, teamA, teamB, commandInfo and damageInfo follow in that order. With any
        /// other value, say 2, reading stops right after groupId and those fields keep whatever
        /// they held before.
        /// </summary>
        public override void Unpack(LANRIVEX.Units.BinaryUnpacker unpack) {
            result = unpack.GetU8();
            groupId = unpack.GetU32();
            // Each field repeats the same result check, and all of them test the one value read
            // above. They are therefore either all taken or all skipped, and the read order stays
            // the same as Pack's.
            if (  ( result ) == ( 0 )) {
                masterStageId = unpack.GetU16();
            }
            if (  ( result ) == ( 0 )) {
                isFirstTurn = unpack.GetBool();
            }
            if (  ( result ) == ( 0 )) {
                teamA = new ProtocolTeam();
                teamA.Unpack(unpack);
            }
            if (  ( result ) == ( 0 )) {
                teamB = new ProtocolTeam();
                teamB.Unpack(unpack);
            }
            if (  ( result ) == ( 0 )) {
                commandInfo = new ProtocolCommandInfo();
                commandInfo.Unpack(unpack);
            }
            if (  ( result ) == ( 0 )) {
                damageInfo = new ProtocolDamageInfoArena();
                damageInfo.Unpack(unpack);
            }
        }
    }

    /// <summary>
    /// Message id 38. Its layout is ProtocolArenaResponseJoinRoom without the leading result byte,
    /// and Unpack reads every field unconditionally.
    /// </summary>
    public class ProtocolArenaResponseRejoinRoom : ProtocolBase {
        public uint groupId ;
        public ushort masterStageId ;
        public bool isFirstTurn ;
        public ProtocolTeam teamA ;
        public ProtocolTeam teamB ;
        public ProtocolCommandInfo commandInfo ;
        public ProtocolDamageInfoArena damageInfo ;
        public ProtocolArenaResponseRejoinRoom() {
            teamA = new ProtocolTeam();
            teamB = new ProtocolTeam();
            commandInfo = new ProtocolCommandInfo();
            damageInfo = new ProtocolDamageInfoArena();
        }
        public ProtocolArenaResponseRejoinRoom(System.Byte[] pd):base(pd){ 
        }
        public override void Pack(LANRIVEX.Units.BinaryPacker pack ) {
            base.pid = 38;
            pack.PackU32(groupId);
            pack.PackU16(masterStageId);
            pack.PackBool(isFirstTurn);
            teamA.Pack(pack);
            teamB.Pack(pack);
            commandInfo.Pack(pack);
            damageInfo.Pack(pack);
        }
        /// <summary>
        /// Has no result gate, so a body cut short after groupId cannot be expressed here; all
        /// seven fields are always expected.
        /// </summary>
        public override void Unpack(LANRIVEX.Units.BinaryUnpacker unpack) {
            groupId = unpack.GetU32();
            masterStageId = unpack.GetU16();
            isFirstTurn = unpack.GetBool();
            teamA = new ProtocolTeam();
            teamA.Unpack(unpack);
            teamB = new ProtocolTeam();
            teamB.Unpack(unpack);
            commandInfo = new ProtocolCommandInfo();
            commandInfo.Unpack(unpack);
            damageInfo = new ProtocolDamageInfoArena();
            damageInfo.Unpack(unpack);
        }
    }

    /// <summary>
    /// Message id 34 whose only field is the chat text string.
    /// </summary>
    public class ProtocolArenaSendChat : ProtocolBase {
        public string message ;
        public ProtocolArenaSendChat() {
        }
        public ProtocolArenaSendChat(System.Byte[] pd):base(pd){ 
        }
        public override void Pack(LANRIVEX.Units.BinaryPacker pack ) {
            base.pid = 34;
            pack.PackString(message);
        }
        public override void Unpack(LANRIVEX.Units.BinaryUnpacker unpack) {
            message = unpack.GetString();
        }
    }

    /// <summary>
    /// Message id 20 with turn, local NPC id and position bytes. It has the same layout as
    /// ProtocolArenaSendReservedCommand (id 18).
    /// </summary>
    public class ProtocolArenaSendDecidedCommand : ProtocolBase {
        public byte turn ;
        public byte localNpcId ;
        public byte position ;
        public ProtocolArenaSendDecidedCommand() {
        }
        public ProtocolArenaSendDecidedCommand(System.Byte[] pd):base(pd){ 
        }
        public override void Pack(LANRIVEX.Units.BinaryPacker pack ) {
            base.pid = 20;
            pack.PackU8(turn);
            pack.PackU8(localNpcId);
            pack.PackU8(position);
        }
        public override void Unpack(LANRIVEX.Units.BinaryUnpacker unpack) {
            turn = unpack.GetU8();
            localNpcId = unpack.GetU8();
            position = unpack.GetU8();
        }
    }

    /// <summary>
    /// Message id 16 with a turn byte and a local NPC id. It has the same layout as
    /// ProtocolArenaSendReservedTarget (id 14).
    /// </summary>
    public class ProtocolArenaSendDecidedTarget : ProtocolBase {
        public byte turn ;
        public byte localNpcId ;
        public ProtocolArenaSendDecidedTarget() {
        }
        public ProtocolArenaSendDecidedTarget(System.Byte[] pd):base(pd){ 
        }
        public override void Pack(LANRIVEX.Units.BinaryPacker pack ) {
            base.pid = 16;
            pack.PackU8(turn);
            pack.PackU8(localNpcId);
        }
        public override void Unpack(LANRIVEX.Units.BinaryUnpacker unpack) {
            turn = unpack.GetU8();
            localNpcId = unpack.GetU8();
        }
    }

    /// <summary>
    /// Message id 31 whose only field is the turn byte.
    /// </summary>
    public class ProtocolArenaSendFinishTurnEnd : ProtocolBase {
        public byte turn ;
        public ProtocolArenaSendFinishTurnEnd() {
        }
        public ProtocolArenaSendFinishTurnEnd(System.Byte[] pd):base(pd){ 
        }
        public override void Pack(LANRIVEX.Units.BinaryPacker pack ) {
            base.pid = 31;
            pack.PackU8(turn);
        }
        public override void Unpack(LANRIVEX.Units.BinaryUnpacker unpack) {
            turn = unpack.GetU8();
        }
    }

    /// <summary>
    /// Message id 12 whose only payload is one bool. Nothing in this file reads its value.
    /// </summary>
    public class ProtocolArenaSendFirstReady : ProtocolBase {
        public bool dummy ;
        public ProtocolArenaSendFirstReady() {
        }
        public ProtocolArenaSendFirstReady(System.Byte[] pd):base(pd){ 
        }
        public override void Pack(LANRIVEX.Units.BinaryPacker pack ) {
            base.pid = 12;
            pack.PackBool(dummy);
        }
        public override void Unpack(LANRIVEX.Units.BinaryUnpacker unpack) {
            dummy = unpack.GetBool();
        }
    }

    /// <summary>
    /// Message id 26 whose only field is the turn byte.
    /// </summary>
    public class ProtocolArenaSendReady : ProtocolBase {
        public byte turn ;
        public ProtocolArenaSendReady() {
        }
        public ProtocolArenaSendReady(System.Byte[] pd):base(pd){ 
        }public override void Pack(LANRIVEX.Units.BinaryPacker pack ) {
            base.pid = 26;
            pack.PackU8(turn);
        }
        public override void Unpack(LANRIVEX.Units.BinaryUnpacker unpack) {
            turn = unpack.GetU8();
        }
    }

    /// <summary>
    /// Message id 18 with the turn, local NPC id and position layout shared with
    /// ProtocolArenaSendDecidedCommand.
    /// </summary>
    public class ProtocolArenaSendReservedCommand : ProtocolBase {
        public byte turn ;
        public byte localNpcId ;
        public byte position ;
        public ProtocolArenaSendReservedCommand() {
        }
        public ProtocolArenaSendReservedCommand(System.Byte[] pd):base(pd){ 
        }
        public override void Pack(LANRIVEX.Units.BinaryPacker pack ) {
            base.pid = 18;
            pack.PackU8(turn);
            pack.PackU8(localNpcId);
            pack.PackU8(position);
        }
        public override void Unpack(LANRIVEX.Units.BinaryUnpacker unpack) {
            turn = unpack.GetU8();
            localNpcId = unpack.GetU8();
            position = unpack.GetU8();
        }
    }

    /// <summary>
    /// Message id 14 with a turn byte and a local NPC id.
    /// </summary>
    public class ProtocolArenaSendReservedTarget : ProtocolBase {
        public byte turn ;
        public byte localNpcId ;
        public ProtocolArenaSendReservedTarget() {
        }
        public ProtocolArenaSendReservedTarget(System.Byte[] pd):base(pd){ 
        }
        public override void Pack(LANRIVEX.Units.BinaryPacker pack ) {
            base.pid = 14;
            pack.PackU8(turn);
            pack.PackU8(localNpcId);
        }
        public override void Unpack(LANRIVEX.Units.BinaryUnpacker unpack) {
            turn = unpack.GetU8();
            localNpcId = unpack.GetU8();
        }
    }

    /// <summary>
    /// Message id 33 carrying only the turn. The pushed counterpart layout,
    /// ProtocolArenaPushShuffle (id 36), carries a local NPC id instead.
    /// </summary>
    public class ProtocolArenaSendShuffle : ProtocolBase {
        public byte turn ;
        public ProtocolArenaSendShuffle() {
        }
        public ProtocolArenaSendShuffle(System.Byte[] pd):base(pd){ 
        }
        public override void Pack(LANRIVEX.Units.BinaryPacker pack ) {
            base.pid = 33;
            pack.PackU8(turn);
        }
        public override void Unpack(LANRIVEX.Units.BinaryUnpacker unpack) {
            turn = unpack.GetU8();
        }
    }

    /// <summary>
    /// Nested record, not a ProtocolBase, so it has no pid of its own. It is written inline as a
    /// local NPC id byte followed by a ProtocolSkill.
    /// </summary>
    public class ProtocolCharacterSkill {
        public byte localNpcId ;
        public ProtocolSkill skill ;
        public ProtocolCharacterSkill() {
            skill = new ProtocolSkill();
        }
        public void Pack(LANRIVEX.Units.BinaryPacker pack ) {
            pack.PackU8(localNpcId);
            skill.Pack(pack);
        }
        /// <summary>
        /// Replaces skill with a new instance before reading it, matching the fresh-object pattern
        /// used throughout.
        /// </summary>
        public void Unpack(LANRIVEX.Units.BinaryUnpacker unpack) {
            localNpcId = unpack.GetU8();
            skill = new ProtocolSkill();
            skill.Unpack(unpack);
        }
    }

    /// <summary>
    /// Counted list of ProtocolCharacterSkill entries, embedded by the command-related messages.
    /// </summary>
    public class ProtocolCommands {
        public System.Collections.Generic.List<ProtocolCharacterSkill> characterSkills ;
        public ProtocolCommands() {
            characterSkills = new System.Collections.Generic.List<ProtocolCharacterSkill>();
        }
        /// <summary>
        /// The count is cast to ushort before PackVVal, so the list must hold at most 65535
        /// entries. With 65536 entries the cast yields 0 while the loop still writes all items, and
        /// a reader would then misparse what follows.
        /// </summary>
        public void Pack(LANRIVEX.Units.BinaryPacker pack ) {
            pack.PackVVal((ushort)characterSkills.Count);
            foreach (var characterSkill in characterSkills) {
                characterSkill.Pack(pack);
            }
        }
        /// <summary>
        /// Always starts from a new list, so entries from an earlier Unpack are dropped. A count of
        /// 0 leaves the list empty and reads no further bytes.
        /// </summary>
        public void Unpack(LANRIVEX.Units.BinaryUnpacker unpack) {
            characterSkills = new System.Collections.Generic.List<ProtocolCharacterSkill>();
            ushort count = unpack.GetVVal();
            // i runs from 0 to count-1. Since count is itself a ushort, i += 1 can at most reach
            // 65535 and never wraps.
            for (ushort i = 0; i < count; i += 1) {
                ProtocolCharacterSkill tmp = new ProtocolCharacterSkill();
                tmp.Unpack(unpack);
                characterSkills.Add(tmp);
            }
        }
    }

    /// <summary>
    /// Message id 200 carrying a single text string.
    /// </summary>
    public class ProtocolDebugString : ProtocolBase {
        public string msg ;
        public ProtocolDebugString() {
        }
        public ProtocolDebugString(System.Byte[] pd):base(pd){ 
        }
        public override void Pack(LANRIVEX.Units.BinaryPacker pack ) {
            base.pid = 200;
            pack.PackString(msg);
        }
        public override void Unpack(LANRIVEX.Units.BinaryUnpacker unpack) {
            msg = unpack.GetString();
        }
    }

    /// <summary>
    /// Nested record of three bytes in center, left, right order. This is the same lane order
    /// PushBet.ToString walks.
    /// </summary>
    public class ProtocolFrontInfo {
        public byte center ;
        public byte left ;
        public byte right ;
        public ProtocolFrontInfo() {
        }
        public void Pack(LANRIVEX.Units.BinaryPacker pack ) {
            pack.PackU8(center);
            pack.PackU8(left);
            pack.PackU8(right);
        }
        public void Unpack(LANRIVEX.Units.BinaryUnpacker unpack) {
            center = unpack.GetU8();
            left = unpack.GetU8();
            right = unpack.GetU8();
        }
    }

    /// <summary>
    /// Nested record of three 32-bit values, knight, healer and hunter in that order, followed by
    /// an isNpc flag.
    /// </summary>
    public class ProtocolHpAndNpc {
        public uint knight ;
        public uint healer ;
        public uint hunter ;
        public bool isNpc ;
        public ProtocolHpAndNpc() {
        }
        public void Pack(LANRIVEX.Units.BinaryPacker pack ) {
            pack.PackU32(knight);
            pack.PackU32(healer);
            pack.PackU32(hunter);
            pack.PackBool(isNpc);
        }
        public void Unpack(LANRIVEX.Units.BinaryUnpacker unpack) {
            knight = unpack.GetU32();
            healer = unpack.GetU32();
            hunter = unpack.GetU32();
            isNpc = unpack.GetBool();
        }
    }

    /// <summary>
    /// Three ProtocolJobData blocks written back to back as knight, healer, hunter. Because each
    /// block has a fixed shape, the reader locates them purely by order.
    /// </summary>
    public class ProtocolInheritance {
        public ProtocolJobData knight ;
        public ProtocolJobData healer ;
        public ProtocolJobData hunter ;
        public ProtocolInheritance() {
            knight = new ProtocolJobData();
            healer = new ProtocolJobData();
            hunter = new ProtocolJobData();
        }
        public void Pack(LANRIVEX.Units.BinaryPacker pack ) {
            knight.Pack(pack);
            healer.Pack(pack);
            hunter.Pack(pack);
        }
        public void Unpack(LANRIVEX.Units.BinaryUnpacker unpack) {
            knight = new ProtocolJobData();
            knight.Unpack(unpack);
            healer = new ProtocolJobData();
            healer.Unpack(unpack);
            hunter = new ProtocolJobData();
            hunter.Unpack(unpack);
        }
    }

    /// <summary>
    /// Nested record holding a 32-bit hp followed by two ProtocolSkill blocks.
    /// </summary>
    public class ProtocolJobData {
        public uint hp ;
        public ProtocolSkill skill1 ;
        public ProtocolSkill skill2 ;
        public ProtocolJobData() {
            skill1 = new ProtocolSkill();
            skill2 = new ProtocolSkill();
        }
        public void Pack(LANRIVEX.Units.BinaryPacker pack ) {
            pack.PackU32(hp);
            skill1.Pack(pack);
            skill2.Pack(pack);
        }
        public void Unpack(LANRIVEX.Units.BinaryUnpacker unpack) {
            hp = unpack.GetU32();
            skill1 = new ProtocolSkill();
            skill1.Unpack(unpack);
            skill2 = new ProtocolSkill();
            skill2.Unpack(unpack);
        }
    }

    /// <summary>
    /// Same three-byte center, left, right layout as ProtocolFrontInfo; only the type name differs.
    /// </summary>
    public class ProtocolKillInfo {
        public byte center ;
        public byte left ;
        public byte right ;
        public ProtocolKillInfo() {
        }
        public void Pack(LANRIVEX.Units.BinaryPacker pack ) {
            pack.PackU8(center);
            pack.PackU8(left);
            pack.PackU8(right);
        }
        public void Unpack(LANRIVEX.Units.BinaryUnpacker unpack) {
            center = unpack.GetU8();
            left = unpack.GetU8();
            right = unpack.GetU8();
        }
    }

    /// <summary>
    /// Message id 136 carrying a win flag and a raw byte array. The array is only interpreted
    /// through the Response property.
    /// </summary>
    public class ProtocolPushBattleEnd : ProtocolBase {
        public bool win ;
        public byte[] reward ;
        public ProtocolPushBattleEnd() {
        }
        public ProtocolPushBattleEnd(System.Byte[] pd):base(pd){ 
        }
        public override void Pack(LANRIVEX.Units.BinaryPacker pack ) {
            base.pid = 136;
            pack.PackBool(win);
            // reward is written with PackArray and read back with GetArrayByte; the length
            // handling is left to those two calls.
            pack.PackArray(reward);
        }
        public override void Unpack(LANRIVEX.Units.BinaryUnpacker unpack) {
            win = unpack.GetBool();
            reward = unpack.GetArrayByte();
        }
        /// <summary>
        /// Deserializes reward with a new MsgPackSerializer on every read. Nothing is cached, so
        /// repeated access repeats the work and returns a new object each time.
        /// </summary>
        public LANRIVEX.Api.BattleResultResponse Response {
            get {
                MsgPackSerializer serializer = new MsgPackSerializer();
                return serializer.Deserialize<LANRIVEX.Api.BattleResultResponse>(reward);
            }
        }
        public override string ToString() {
            // Building the string reads Response, so logging this message also performs a full
            // MessagePack decode of reward.
            return "PushBattleEnd receive. win=" + win + ", response=" + Response.ToString();
        }
    }

    /// <summary>
    /// Message id 142 with source and destination lane bytes followed by a ProtocolBetInfo block.
    /// </summary>
    public class ProtocolPushBet : ProtocolBase {
        public byte fromLane ;
        public byte toLane ;
        public ProtocolBetInfo betInfo ;
        public ProtocolPushBet() {
            betInfo = new ProtocolBetInfo();
        }
        public ProtocolPushBet(System.Byte[] pd):base(pd){ 
        }
        public override void Pack(LANRIVEX.Units.BinaryPacker pack ) {
            base.pid = 142;
            pack.PackU8(fromLane);
            pack.PackU8(toLane);
            betInfo.Pack(pack);
        }
        public override void Unpack(LANRIVEX.Units.BinaryUnpacker unpack) {
            fromLane = unpack.GetU8();
            toLane = unpack.GetU8();
            betInfo = new ProtocolBetInfo();
            betInfo.Unpack(unpack);
        }
        /// <summary>
        /// Casts the raw byte straight to eLANETYPE without a range check. A byte with no matching
        /// member becomes an unnamed enum value rather than an error. To does the same for toLane.
        /// </summary>
        public LANRIVEX.Units.eLANETYPE From {
            get {
                return (LANRIVEX.Units.eLANETYPE)fromLane;
            }
        }
        public LANRIVEX.Units.eLANETYPE To {
            get {
                return (LANRIVEX.Units.eLANETYPE)toLane;
            }
        }
        /// <summary>
        /// Produces nested braces, one group per lane in CENTER, LEFT, RIGHT order, with a trailing
        /// comma after every item and group. For example, with only LEFT in the center list, it
        /// gives {{LEFT,},{},{},}.
        /// </summary>
        public override string ToString() {
            var sb = new StringBuilder();

            LANRIVEX.Units.eLANETYPE[] lanes = new LANRIVEX.Units.eLANETYPE[] { 
                LANRIVEX.Units.eLANETYPE.CENTER, LANRIVEX.Units.eLANETYPE.LEFT,LANRIVEX.Units.eLANETYPE.RIGHT  };
            sb.Append("{");
            foreach (LANRIVEX.Units.eLANETYPE lane in lanes ) {
                sb.Append("{");
                // Indexes betInfo.bets by each of the three lanes, so bets must have an entry for
                // all of CENTER, LEFT and RIGHT for this loop to run.
                foreach (LANRIVEX.Units.eLANETYPE from in  betInfo.bets[lane] ) {
                    sb.Append(from);
                    sb.Append(",");
                }
                sb.Append("},");
            }
            sb.Append("}");
            // Prints fromLane and toLane as raw numbers rather than through the From and To enum
            // helpers.
            return string.Format("[PushBet fromLane={0}, toLane={1}, bets={2}]", fromLane, toLane, sb.ToString());
        }

    }

    /// <summary>
    /// Message id 132 with a lane byte followed by a local NPC id.
    /// </summary>
    public class ProtocolPushChangeTarget : ProtocolBase {
        public byte lane ;
        public byte localNpcId ;
        public ProtocolPushChangeTarget() {
        }
        public ProtocolPushChangeTarget(System.Byte[] pd):base(pd){ 
        }
        public override void Pack(LANRIVEX.Units.BinaryPacker pack ) {
            base.pid = 132;
            pack.PackU8(lane);
            pack.PackU8(localNpcId);
        }
        public override void Unpack(LANRIVEX.Units.BinaryUnpacker unpack) {
            lane = unpack.GetU8();
            localNpcId = unpack.GetU8();
        }
        /// <summary>
        /// Unchecked byte-to-enum cast, with the same behavior for unknown values as
        /// ProtocolPushBet.From.
        /// </summary>
        public LANRIVEX.Units.eLANETYPE Lane {
            get {
                return (LANRIVEX.Units.eLANETYPE)lane ;
            }
        }

        public override string ToString() {
            return "[ProtocolPushChangeTarget lane=" + lane + ", localNpcId=" + localNpcId + "]";
        }
    }

    /// <summary>
    /// Message id 138 with lane, message text and a 32-bit time, in that order.
    /// </summary>
    public class ProtocolPushChat : ProtocolBase {
        public byte lane ;
        public string message ;
        public uint time ;
        public ProtocolPushChat() {
        }
        public ProtocolPushChat(System.Byte[] pd):base(pd){ 
        }
        public override void Pack(LANRIVEX.Units.BinaryPacker pack ) {
            base.pid = 138;
            pack.PackU8(lane);
            pack.PackString(message);
            pack.PackU32(time);
        }
        public override void Unpack(LANRIVEX.Units.BinaryUnpacker unpack) {
            lane = unpack.GetU8();
            message = unpack.GetString();
            time = unpack.GetU32();
        }
        public override string ToString() {
            return "PushChat receive. lane=" + lane + ", message=" + message + ", time=" + time;
        }
    }

    /// <summary>
    /// Message id 166. The counted command list comes first, then the local NPC id and position
    /// bytes, so the reader only finds those two bytes after consuming the whole list.
    /// </summary>
    public class ProtocolPushCommandDecided : ProtocolBase {
        public ProtocolCommands commands ;
        public byte localNpcId ;
        public byte position ;
        public ProtocolPushCommandDecided() {
            commands = new ProtocolCommands();
        }
        public ProtocolPushCommandDecided(System.Byte[] pd):base(pd){ 
        }
        public override void Pack(LANRIVEX.Units.BinaryPacker pack ) {
            base.pid = 166;
            commands.Pack(pack);
            pack.PackU8(localNpcId);
            pack.PackU8(position);
        }
        public override void Unpack(LANRIVEX.Units.BinaryUnpacker unpack) {
            commands = new ProtocolCommands();
            commands.Unpack(unpack);
            localNpcId = unpack.GetU8();
            position = unpack.GetU8();
        }
        /// <summary>
        /// Exposes the raw position byte as eSKILL_POSITION through an unchecked cast.
        /// </summary>
        public eSKILL_POSITION Position {
            get {
                return (eSKILL_POSITION)position ;
            }
        }

        /// <summary>
        /// ProtocolCommands has no ToString override in this file, so its part renders as the type
        /// name. Position is printed as the raw byte, not through the enum property.
        /// </summary>
        public override string ToString() {
            return "[PushCommandDecided commands=" + commands.ToString() + ",localNpcId=" + localNpcId + ",Position=" + position + "]";
        }
    }

    /// <summary>
    /// Message id 165 whose only payload is a bool that nothing here reads.
    /// </summary>
    public class ProtocolPushCommandSelectingStart : ProtocolBase {
        public bool dummy ;
        public ProtocolPushCommandSelectingStart() {
        }
        public ProtocolPushCommandSelectingStart(System.Byte[] pd):base(pd){ 
        }public override void Pack(LANRIVEX.Units.BinaryPacker pack ) {
            base.pid = 165;
            pack.PackBool(dummy);
        }
        public override void Unpack(LANRIVEX.Units.BinaryUnpacker unpack) {
            dummy = unpack.GetBool();
        }
    }

    /// <summary>
    /// Message id 140 whose body is just a ProtocolCommands list. It has the same layout as
    /// ProtocolArenaPushReservedCommands (id 19).
    /// </summary>
    public class ProtocolPushDecidedCommands : ProtocolBase {
        public ProtocolCommands commands ;
        public ProtocolPushDecidedCommands() {
            commands = new ProtocolCommands();
        }
        public ProtocolPushDecidedCommands(System.Byte[] pd):base(pd){ 
        }
        public override void Pack(LANRIVEX.Units.BinaryPacker pack ) {
            base.pid = 140;
            commands.Pack(pack);
        }
        public override void Unpack(LANRIVEX.Units.BinaryUnpacker unpack) {
            commands = new ProtocolCommands();
            commands.Unpack(unpack);
        }
        public override string ToString() {
            return "[PushCommands commands=" + commands.ToString() + "]";
        }
    }

    /// <summary>
    /// Message id 160 with a lane byte and a local NPC id. Lane exposes the byte as eLANETYPE
    /// without validation.
    /// </summary>
    public class ProtocolPushDecidedTarget : ProtocolBase {
        public byte lane ;
        public byte localNpcId ;
        public ProtocolPushDecidedTarget() {
        }
        public ProtocolPushDecidedTarget(System.Byte[] pd):base(pd){ 
        }
        public override void Pack(LANRIVEX.Units.BinaryPacker pack ) {
            base.pid = 160;
            pack.PackU8(lane);
            pack.PackU8(localNpcId);
        }
        public override void Unpack(LANRIVEX.Units.BinaryUnpacker unpack) {
            lane = unpack.GetU8();
            localNpcId = unpack.GetU8();
        }
        public LANRIVEX.Units.eLANETYPE Lane {
            get {
                return (LANRIVEX.Units.eLANETYPE)lane  ;
            }
        }
    }

    /// <summary>
    /// Message id 153 holding three ProtocolHpAndNpc records in center, left, right order.
    /// </summary>
    public class ProtocolPushFirstTurnStart : ProtocolBase {
        public ProtocolHpAndNpc center ;
        public ProtocolHpAndNpc left ;
        public ProtocolHpAndNpc right ;
        public ProtocolPushFirstTurnStart() {
            center = new ProtocolHpAndNpc();
            left = new ProtocolHpAndNpc();
            right = new ProtocolHpAndNpc();
        }
        public ProtocolPushFirstTurnStart(System.Byte[] pd):base(pd){ 
        }public override void Pack(LANRIVEX.Units.BinaryPacker pack ) {
            base.pid = 153;
            center.Pack(pack);
            left.Pack(pack);
            right.Pack(pack);
        }
        /// <summary>
        /// Rebuilds each lane record in the same center, left, right order Pack used, so the three
        /// records come back in the lanes they were written from.
        /// </summary>
        public override void Unpack(LANRIVEX.Units.BinaryUnpacker unpack) {
            center = new ProtocolHpAndNpc();
            center.Unpack(unpack);
            left = new ProtocolHpAndNpc();
            left.Unpack(unpack);
            right = new ProtocolHpAndNpc();
            right.Unpack(unpack);
        }
    }

    /// <summary>
    /// Message id 162 carrying only a lane byte, which stays raw here with no enum helper.
    /// </summary>
    public class ProtocolPushGiveUp : ProtocolBase {
        public byte lane ;
        public ProtocolPushGiveUp() {
        }
        public ProtocolPushGiveUp(System.Byte[] pd):base(pd){ 
        }
        public override void Pack(LANRIVEX.Units.BinaryPacker pack ) {
            base.pid = 162;
            pack.PackU8(lane);
        }
        public override void Unpack(LANRIVEX.Units.BinaryUnpacker unpack) {
            lane = unpack.GetU8();
        }
    }

}
