/*
 * Extension methods that convert between DateTime and whole seconds since the Unix epoch in UTC,
 * held as uint or int.
 */
using System;
using MsgPack;

public static class DateTimeExtensions
{
	public static readonly DateTime dtUnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	public static uint GetUnixTimeTotalSeconds(this DateTime time)
	{
		// Converting to UTC first makes local and UTC values of the same instant give the same
		// count; the cast drops fractional seconds.
		DateTime universalTime = time.ToUniversalTime();
		return (uint)universalTime.Subtract(DateTimeExtensions.dtUnixEpoch).TotalSeconds;
	}

	public static DateTime UnixTimeToDateTime(this uint time)
	{
		DateTime dateTime = DateTimeExtensions.dtUnixEpoch;
		// The result is returned in the machine's local time zone, not as UTC.
		return dateTime.AddSeconds((double)time).ToLocalTime();
	}

	public static uint DateTimeToUnixTime(this DateTime time)
	{
		// Same computation as GetUnixTimeTotalSeconds, written with the subtraction operator.
		TimeSpan timeSpan = time.ToUniversalTime() - DateTimeExtensions.dtUnixEpoch;
		return (uint)timeSpan.TotalSeconds;
	}

	public static DateTime UnixTimeToDateTime(this int time)
	{
		DateTime dateTime = DateTimeExtensions.dtUnixEpoch;
		return dateTime.AddSeconds((double)time).ToLocalTime();
	}
}
