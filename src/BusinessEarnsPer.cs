/*
 * Shows a business's earnings as text, for the current level, the next level or the next boost. It
 * can show an absolute amount, the gain over the lower level, or a percentage gain.
 * OnBusinessUpdate picks the pair of levels from Level, CalculateEarnings turns per-minute
 * earnings from Economy.Model into the amount for Period plus a suffix such as "/h", and ValueType
 * decides how the pair is printed. OnStart clears the text and draws it once.
 */
using SYRIVO.GameShared;
using TMPro;
using UnityEngine;

public class BusinessEarnsPer : BusinessUIComponent
{
    public LevelSelection Level;
    public DisplayType ValueType;
    public TimePeriod Period = TimePeriod.Hour;
    public bool ShowPerCycleWhenOverSecondCycleTime = true;
    /// <summary>
    /// Players below this level, when the cycle time is over 33, get a per-cycle amount with an
    /// empty suffix instead of the Period amount.
    /// </summary>
    public int ShowPerCycleWhenBelowLevel = 4;

    /// <summary>
    /// Fetches per-minute earnings for the level and passes them to the overload below, which fills
    /// tail through the same out parameter.
    /// </summary>
    private BigInt CalculateEarnings(int level, out string tail)
    {
        var moneyPerMinute = Economy.Model.EarningsPerMinute(Business, level);
        return CalculateEarnings(level, moneyPerMinute, out tail);
    }
    private BigInt CalculateEarnings(int level, BigInt earningsPerMinute, out string tail)
    {
        var earnings = (BigInt)0;
        tail = string.Empty;
        var cycleTime = Economy.Model.CycleTime(Business, level);

        // Example: earningsPerMinute 1200 and cycleTime 50 give 1200 * 50 / 6000 = 10, with an
        // empty tail. Integer division truncates, so small amounts drop to 0.
        if (Economy.Model.Player.Level < ShowPerCycleWhenBelowLevel && cycleTime > 33)
        {
            earnings = earningsPerMinute * (BigInt)cycleTime / (BigInt)6000;
            tail = string.Empty;
        }
        else
        {
            // Cycle takes the model's own per-cycle figure and leaves tail empty. The other
            // periods scale the per-minute amount, e.g. 1200 per minute becomes 20 "/s" or 72000
            // "/h".
            switch (Period)
            {
                case TimePeriod.Cycle:
                    earnings = Economy.Model.EarningsPerCycle(Business, level);
                    break;
                case TimePeriod.Second:
                    earnings = earningsPerMinute / (BigInt)60;
                    tail = "/s";
                    break;
                case TimePeriod.Minute:
                    earnings = earningsPerMinute;
                    tail = "/min";
                    break;
                case TimePeriod.Hour:
                    earnings = earningsPerMinute * (BigInt)60;
                    tail = "/h";
                    break;
                case TimePeriod.Day:
                    earnings = earningsPerMinute * (BigInt)60 * (BigInt)24;
                    tail = "/day";
                    break;
            }
        }
        return earnings;
    }

    protected override void OnBusinessUpdate()
    {
        var tail = string.Empty;
        var value = (BigInt)0;
        var referenceValue = (BigInt)0;
        var showNA = false;
        // An unowned business (Data null) is priced as level 1.
        var level = 1;

        if (Data != null)
        {
            level = Data.Level;
        }

        switch (Level)
        {
            case LevelSelection.CurrentLevel:
                value = CalculateEarnings(level, out tail);
                referenceValue = value;
                break;

            case LevelSelection.NextLevel:
                if (Data != null)
                {
                    // This is the level just below the next major level, where the next step is a
                    // boost, so this widget shows "-" there.
                    var nextMajor = Economy.Model.BusinessLevels.GetNextMajorLevel(Data.Level) - 1;
                    if (level == nextMajor) // next = next boost
                    {
                        showNA = true;
                    }
                }

                if (ValueType == DisplayType.Delta && !showNA)
                {
                    // Delta for the next level scales the model's per-minute increase by Period
                    // directly, and returns early so the shared formatting below is skipped.
                    var currentValue = CalculateEarnings(level, Economy.Model.EarningPerMinuteNextLevelDelta(Business, level), out tail);
                    GetComponent<TextMeshProUGUI>().text = "+" + Format.MoneyWithDollarSign(currentValue) + tail;
                    return;
                }

                value = CalculateEarnings(level, out tail);
                // Both calls share Period, so the tail written last is the one that gets printed.
                referenceValue = CalculateEarnings(level + 1, out tail);
                break;

            case LevelSelection.NextBoostLevel:
                // At the maximum level there is no further boost, so "-" is shown, though both
                // amounts are still computed below.
                if (level == Economy.Model.MaxBusinessLevel(Business)) // next = max
                {
                    showNA = true;
                }

                var nextBoostLevel = Economy.Model.BusinessLevels.GetNextMajorLevel(level);

                // Compares the level right before the next boost with the boost level itself.
                value = CalculateEarnings(nextBoostLevel - 1, out tail);
                referenceValue = CalculateEarnings(nextBoostLevel, out tail);
                break;
        }

        if (showNA)
        {
            GetComponent<TextMeshProUGUI>().text = "-";
        }
        else if (ValueType == DisplayType.Percentage && referenceValue > (BigInt)0 && value > (BigInt)0)
        {
            GetComponent<TextMeshProUGUI>().text = string.Format("+{0:F0}%", (BigInt)100 * (referenceValue - value) / value);
        }
        else if (ValueType == DisplayType.Delta)
        {
            GetComponent<TextMeshProUGUI>().text = "+" + Format.MoneyWithDollarSign(referenceValue - value) + tail;
        }
        else
        {
            GetComponent<TextMeshProUGUI>().text = Format.MoneyWithDollarSign(value) + tail;
        }
    }

    protected override void OnStart()
    {
        GetComponent<TextMeshProUGUI>().text = string.Empty;
        OnBusinessUpdate();
    }
}
