// Stand-in for the missing part of the vendored Arabic support library (not its code): shapes an
// Arabic line for a left-to-right renderer. Each letter takes its presentation form (isolated,
// final, initial or medial, from whether its neighbours join it), lam-alef takes its ligature,
// harakat are dropped unless shown, and the line is put in display order: Arabic reversed, runs
// of digits and Latin letters kept in reading order.
using System.Text;

namespace ArabicSupport
{
    public static class ArabicFixerTool
    {
        public static bool showTashkeel;

        // How many presentation forms each letter from U+0621 to U+064A has (1: hamza, 2: joins
        // only the letter before it, 4: joins both sides, 0: none); their forms follow one another
        // from U+FE80 in the order isolated, final, initial, medial.
        const string FormCounts = "12222424244444222244444444" + "000000" + "4444444224";

        static int Forms(char c) { return c >= '\u0621' && c <= '\u064A' ? FormCounts[c - '\u0621'] - '0' : 0; }
        static bool IsHaraka(char c) { return c >= '\u064B' && c <= '\u0652'; }
        static bool JoinsNext(char c) { return Forms(c) == 4 || c == '\u0640'; }
        static bool JoinsPrevious(char c) { return Forms(c) >= 2 || c == '\u0640'; }

        static int FirstForm(char c)
        {
            int form = 0xFE80;
            for (char l = '\u0621'; l < c; l++) form += Forms(l);
            return form;
        }

        static bool IsArabic(char c) { return (c >= '\u0600' && c <= '\u06FF') || (c >= '\uFB50' && c <= '\uFEFF'); }
        static bool IsLeftToRight(char c) { return char.IsLetterOrDigit(c) && !IsArabic(c); }

        public static string FixLine(string line)
        {
            var letters = new StringBuilder();
            foreach (char c in line) if (showTashkeel || !IsHaraka(c)) letters.Append(c);

            var shaped = new StringBuilder();
            for (int i = 0; i < letters.Length; i++)
            {
                char c = letters[i];
                int forms = Forms(c);
                if (forms == 0) { shaped.Append(c); continue; }
                int p = i - 1, n = i + 1;
                while (p >= 0 && IsHaraka(letters[p])) p--;
                while (n < letters.Length && IsHaraka(letters[n])) n++;
                bool before = p >= 0 && JoinsNext(letters[p]);
                bool after = forms == 4 && n < letters.Length && JoinsPrevious(letters[n]);
                int ligature = c == '\u0644' && n < letters.Length ? "\u0622\u0623\u0625\u0627".IndexOf(letters[n]) : -1;
                if (ligature >= 0)
                {
                    shaped.Append((char)(0xFEF5 + ligature * 2 + (before ? 1 : 0)));
                    i = n;
                    continue;
                }
                int form = forms == 1 ? 0 : before && after ? 3 : after ? 2 : before ? 1 : 0;
                shaped.Append((char)(FirstForm(c) + form));
            }

            var display = new StringBuilder();
            for (int i = shaped.Length - 1; i >= 0; i--) display.Append(shaped[i]);
            for (int i = 0; i < display.Length; i++)
            {
                if (!IsLeftToRight(display[i])) continue;
                int end = i;
                for (int j = i; j < display.Length && !IsArabic(display[j]); j++) if (IsLeftToRight(display[j])) end = j;
                for (int a = i, b = end; a < b; a++, b--) { char t = display[a]; display[a] = display[b]; display[b] = t; }
                i = end;
            }
            return display.ToString();
        }
    }
}
