using System;
using System.Globalization;

/// <summary>
/// Numbers from 1000 up written with a metric prefix: 1234567 is "1.23M" (two decimals at most,
/// rounded), and FromMetric reads such text back. Below 1000 the number is written as it is.
/// </summary>
public static class MetricNumeralExtensions
{
    private static readonly string[] symbols = { "", "k", "M", "G", "T", "P", "E" };
    private static readonly string[] names = { "", "kilo", "mega", "giga", "tera", "peta", "exa" };

    public static string ToMetric(this double input, bool hasSpace = false, bool useSymbol = true)
    {
        return Format(input, hasSpace, useSymbol, 2);
    }

    public static string ToMetric(this int input, bool hasSpace, bool useSymbol)
    {
        return Format(input, hasSpace, useSymbol, 2);
    }

    /// <summary>
    /// Like ToMetric, rounded to a whole number of the prefix: 1567 is "2k".
    /// </summary>
    public static string ToMetricRound(this double input)
    {
        return Format(input, false, true, 0);
    }

    public static double FromMetric(this string input)
    {
        string text = input.Trim();
        int prefix = 0;
        for (int i = symbols.Length - 1; i > 0 && prefix == 0; i--)
        {
            string unit = text.EndsWith(names[i], StringComparison.Ordinal) ? names[i] : text.EndsWith(symbols[i], StringComparison.Ordinal) ? symbols[i] : null;
            if (unit != null)
            {
                text = text.Substring(0, text.Length - unit.Length).TrimEnd();
                prefix = i;
            }
        }
        // Parsed as "1.23E6" rather than multiplied, so the result is the nearest double.
        return double.Parse(text + "E" + prefix * 3, NumberStyles.Float, CultureInfo.InvariantCulture);
    }

    private static string Format(double input, bool hasSpace, bool useSymbol, int decimals)
    {
        int prefix = 0;
        double value = input;
        while (prefix < symbols.Length - 1 && Math.Abs(Math.Round(value, decimals)) >= 1000)
        {
            value /= 1000;
            prefix++;
        }
        string number = Math.Round(value, decimals).ToString(decimals == 0 ? "0" : "0.##", CultureInfo.InvariantCulture);
        if (prefix == 0)
            return number;
        return number + (hasSpace ? " " : "") + (useSymbol ? symbols[prefix] : names[prefix]);
    }
}
