/*
 * Reshapes Arabic-script strings for display by splitting input into lines or word runs and
 * passing each piece to ArabicFixerTool.FixLine. The three-argument overload is the core; the
 * one-argument form feeds it fixed defaults, and the two-argument form can isolate cased words so
 * they are not reshaped. The tashkeel setting is stored on ArabicFixerTool as static state, so
 * every call overwrites it for later calls.
 */
using System;
using System.Linq;

namespace ArabicSupport
{
    public class ArabicFixer
    {
        public static string Fix(string str)
        {
            // Passes showTashkeel false and useHinduNumbers true to the core overload.
            return Fix(str, false, true);
        }

        /// <summary>
        /// With rtl true the whole string is fixed as one piece; otherwise words are grouped into
        /// runs around cased words.
        /// </summary>
        public static string Fix(string str, bool rtl)
        {
            if(rtl)
            {
                return Fix(str);
            }
            else
            {
                // Splitting on single spaces keeps empty entries for repeated spaces; they go into
                // the current run.
                var strings = str.Split(new[] { ' ' });
                var output = string.Empty;
                var temp = string.Empty;

                foreach (var s in strings)
                {
                    // A word counts as cased when its middle character is a lowercase letter. For
                    // "hello" the index is 5 / 2 = 2, which is 'l', so the word is copied
                    // unchanged. Arabic letters and digits have no case, so they fail the test.
                    if (s.Length > 0 && char.IsLower(s.ToLower()[s.Length / 2]))
                    {
                        // The pending run is fixed before the cased word is appended, so the word
                        // order of the input is kept. Each word is followed by a space.
                        output = output + Fix(temp) + s + " ";
                        temp = string.Empty;
                    }
                    else
                    {
                        temp = temp + s + " ";
                    }
                }

                // A final run of uncased words would otherwise be lost.
                if (temp != string.Empty)
                    output = output + Fix(temp);

                return output;
            }
        }

        public static string Fix(string str, bool showTashkeel, bool useHinduNumbers)
        {
            // This static flag is set before any line is fixed, so it applies to every FixLine
            // call below.
            ArabicFixerTool.showTashkeel = showTashkeel;
            // Bare "\n" is rewritten to the platform newline so the split below finds every break.
            if (str.Contains("\n"))
                str = str.Replace("\n", Environment.NewLine);
            if (str.Contains(Environment.NewLine))
            {
                var texts = str.Split(new[] { Environment.NewLine }, StringSplitOptions.None);

                if (texts.Length == 0)
                    return ArabicFixerTool.FixLine(str);
                if (texts.Length == 1)
                    return ArabicFixerTool.FixLine(str);

                // Each line is fixed separately and the lines are rejoined with the platform
                // newline, so a reshape never crosses a line break.
                var txt = ArabicFixerTool.FixLine(texts[0]);
                for (var i = 1; i < texts.Length; i++)
                    txt += Environment.NewLine + ArabicFixerTool.FixLine(texts[i]);
                return txt;
            }
            return ArabicFixerTool.FixLine(str);
        }
    }
}
