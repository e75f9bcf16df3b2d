/*
 * Byte-sized chat channel kinds, with NONE as 0; ChatMessageReceivedCallback carries one of them.
 */
using UnityEngine;

namespace LANRIVEX.Task {
	public enum eCHAT_MESSAGE_TYPE : byte{
		NONE,
		CHANNEL,
		GUILD,
		BATTLE,
		WHISPER,
		GLOBAL,
	}
}
