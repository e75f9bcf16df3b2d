/*
 * Holds one campaign's data copied from an ActiveCampaign and turns it into display text and an
 * availability check. The nullable rate fields are exposed through getters that read 0 when unset.
 * GetCampaignText picks a format string by Type and fills it with the effect text from
 * GetEffectPowerText. IsActiveToday combines a weekday filter with a start/end window, both read
 * against G.gameDateTime.Now.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using LANRIVEX;
using LANRIVEX.Api;

using UniLinq;

public class CampaignInfo
{
    public int Id { get; set; }
    public int Type { get; set; }
    public int StartAt { get; set; }
    public int EndAt { get; set; }
    public List<int> DayOfWeeks { get; set; }

    public int? EffectRateNullable { get; set; }
    /// <summary>
    /// A missing rate reads as 0, so callers never see null here.
    /// </summary>
    public int EffectRate { get { return EffectRateNullable == null ? 0 : EffectRateNullable.Value; } }

    public int? RateNumeratorNullable { get; set; }
    public int RateNumerator { get { return RateNumeratorNullable == null ? 0 : RateNumeratorNullable.Value; } }

    public int? RateDenominatorNullable { get; set; }
    public int RateDenominator { get { return RateDenominatorNullable == null ? 0 : RateDenominatorNullable.Value; } }

    public List<int> TargetIdsNullable { get; set; }

    public CampaignInfo(ActiveCampaign campaign)
    {
        Id = campaign.Id;

        Type = campaign.Type;

        StartAt = campaign.StartAt;
        EndAt = campaign.EndAt;
        DayOfWeeks = campaign.DayOfWeeks;

        EffectRateNullable = campaign.EffectRateNullable;
        RateNumeratorNullable = campaign.RateNumeratorNullable;
        RateDenominatorNullable = campaign.RateDenominatorNullable;

        TargetIdsNullable = campaign.TargetIdsNullable;
    }

    private string GetEffectPowerText()
    {
        string effectText = string.Empty;

        // Only the enhancement-exp type is shown as a decimal multiplier; every other type shows
        // the raw integer, so 30 stays "30".
        if (Type == Constants.CAMPAIGN_ITEM_ENHANCEMENT_EXP_UP)
        {
            // Ex.
            // effect_rate = 200
            // = 200 / 100 = 2.0

            float effectRate = (EffectRate / 100.0f);
            // The format keeps one decimal, so 150 becomes "1.5" and 100 becomes "1.0".
            effectText = string.Format("{0:0.0}", effectRate);
        }
        else {
            effectText = EffectRate.ToString();
        }

        return effectText;
    }

    public string GetCampaignText()
    {
        string msg = string.Empty;
        string effectPower = GetEffectPowerText();

        // Each known Type fetches a format string from G.stringsParamHolder and passes the effect
        // text as its only argument; a Type not listed here returns an empty string.
        if (Type == Constants.CAMPAIGN_GEM_ENHANCEMENT_RATE_UP)
        {
            msg += string.Format(G.stringsParamHolder.Param<string>(3932164u, 1),
                effectPower);
        }
        else if (Type == Constants.CAMPAIGN_ITEM_ENHANCEMENT_EXP_UP)
        {
            msg += string.Format(G.stringsParamHolder.Param<string>(3932161u, 1),
                effectPower);
        }
        else if (Type == Constants.CAMPAIGN_ITEM_ENHANCING_CONSUMPTION_GOLD_DISCOUNT)
        {
            msg += string.Format(G.stringsParamHolder.Param<string>(3932165u, 1),
                effectPower);
        }
        else if (Type == Constants.CAMPAIGN_ITEM_EVOLVING_CONSUMPTION_GOLD_DISCOUNT)
        {
            msg += string.Format(G.stringsParamHolder.Param<string>(3932163u, 1),
                effectPower);
        }
        else if (Type == Constants.CAMPAIGN_JEWEL_ENHANCING_CONSUMPTION_GOLD_DISCOUNT)
        {
            msg += string.Format(G.stringsParamHolder.Param<string>(3932165u, 1),
                effectPower);
        }

        return msg + string.Empty;
    }

    public bool IsActiveToday()
    {
        bool canDisplay1 = false;
        // An empty weekday list means the campaign runs on every day.
        if (DayOfWeeks.Count == 0)
        {
            canDisplay1 = true;
        }
        else if (DayOfWeeks.Count > 0)
        {
            // Entries are compared with the DayOfWeek enum value, where Sunday is 0 and Saturday
            // is 6, so a list of {0, 6} admits weekends only.
            canDisplay1 = DayOfWeeks.Any(dayOfWeek => dayOfWeek == (int)G.gameDateTime.Now.DayOfWeek);
        }

        // Both bounds are exclusive: at exactly StartAt or EndAt the campaign counts as inactive.
        // The weekday and window checks must both pass.
        bool canDisplay2 = (StartAt < G.gameDateTime.Now.DateTimeToUnixTime()) && (G.gameDateTime.Now.DateTimeToUnixTime() < EndAt);

        return canDisplay1 && canDisplay2;
    }

    /// <summary>
    /// Declared with new, so it hides object.ToString only when called through a CampaignInfo
    /// reference. DayOfWeeks prints as a presence flag followed by its count, and TargetIdsNullable
    /// prints through List's default ToString, not its elements.
    /// </summary>
    public new string ToString()
    {
        return "{" + "Id: " + Id
            + ", Type: " + Type
            + ", StartAt: " + StartAt
            + ", EndAt: " + EndAt
            + ", DayOfWeeks: " + (DayOfWeeks != null)
            + ", " + DayOfWeeks.Count
            + ", EffectRate: " + EffectRate
            + ", RateNumerator: " + RateNumerator
            + ", RateDenominator: " + RateDenominator
            + ", TargetIdsNullable: " + TargetIdsNullable + "}";
    }
}
