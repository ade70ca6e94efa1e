/*
 * Extension helpers for Arabic-script text in Unity UI. They reshape a string, detect Arabic
 * characters, and set a Text with line breaks at the same places Unity would wrap.
 */
using ArabicSupport;

namespace UPersian.Utils
{
    using UnityEngine;
    using UnityEngine.UI;
    using UPersian.Components;
    using System;
    using System.Collections.Generic;

    public static class UPersianUtils
    {

        /// <summary>
        /// Persian yeh is swapped for Arabic yeh before reshaping. Afterward, the remaining Arabic
        /// yeh and its final presentation form are replaced by alef maksura and its final form.
        /// </summary>
        public static string RtlFix(this string str)
        {
            str = str.Replace('ی', 'ي');

			str = ArabicFixer.Fix(str);

            str = str.Replace('ي', 'ى');
            str = str.Replace('ﻲ', 'ﻰ');
            return str;
        }

        /// <summary>
        /// Returns true at the first character in U+0600–U+06FF (the Arabic block) or U+FE70–U+FEFF
        /// (Arabic Presentation Forms-B). An empty string gives false.
        /// </summary>
        public static bool IsRtl(this string str)
        {
            var ret = false;
            foreach (var c in str)
            {
                if ((c >= 1536 && c <= 1791) || (c >= 65136 && c <= 65279))
                {
                    ret = true;
                    break;
                }
            }

            return ret;
        }

        /// <summary>
        /// Works the same way as the RtlText getter, but writes into the given Text. It always
        /// breaks with '\n' and uses ArabicFixer.Fix, so the yeh replacement in RtlFix is not
        /// applied.
        /// </summary>
        public static void SetRTLText(this Text txtComponent, string text)
        {
            // A null text is measured as an empty string.
            var t = text ?? string.Empty;
            txtComponent.cachedTextGenerator.Populate(t, txtComponent.GetGenerationSettings(txtComponent.rectTransform.rect.size));
            var originalLines = txtComponent.cachedTextGenerator.lines as System.Collections.Generic.List<UILineInfo>;
            // When the line list can't be read, the component is cleared instead of being left
            // with stale text.
            if (originalLines == null)
            {
                txtComponent.text = string.Empty;
                return;
            }

            if (originalLines.Count <= 1)
            {
                txtComponent.text = ArabicFixer.Fix(text);
                return;
            }

            var editText = string.Empty;
            for (int i = 0; i < originalLines.Count; i++)
            {
                if (i < originalLines.Count - 1)
                {
                    int startPos = originalLines[i].startCharIdx;
                    int length = originalLines[i + 1].startCharIdx - originalLines[i].startCharIdx;

                    editText += t.Substring(startPos, length);

                    // No extra break is added after a slice that already ends in a newline
                    // character.
                    if (editText.Length > 0 &&
                        editText[editText.Length - 1] != '\n' && editText[editText.Length - 1] != '\r')
                    {
                        editText += '\n';
                    }
                }
                else
                {
                    editText += t.Substring(originalLines[i].startCharIdx);
                }
            }

            txtComponent.text = ArabicFixer.Fix(editText);
        }
    }
}
