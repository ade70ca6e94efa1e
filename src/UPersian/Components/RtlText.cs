/*
 * A UI Text whose text getter returns a right-to-left reshaped copy of the stored string. The
 * getter asks the text generator where Unity would wrap the raw text. It then puts a LineEnding at
 * each wrap point and runs RtlFix over the result, so each visual line is reshaped on its own. The
 * setter and BaseText work on the raw stored string.
 */
using UnityEngine;
using UnityEngine.UI;
using UPersian.Utils;

namespace UPersian.Components
{
    [AddComponentMenu("UI/RtlText")]
    public class RtlText : Text
    {
        public string BaseText
        {
            get { return base.text; }
        }

        public override string text
        {
            get
            {
                var t = base.text;
                // When active is false the raw text is returned without reshaping.
                if (!active)
                {
                    return t;
                }
                cachedTextGenerator.Populate(t, GetGenerationSettings(rectTransform.rect.size));
                // If the generator's lines are not a List of UILineInfo, the cast gives null and
                // the getter returns null.
                var originalLines = cachedTextGenerator.lines as System.Collections.Generic.List<UILineInfo>;
                if (originalLines == null)
                {
                    return null;
                }

                if (originalLines.Count <= 1)
                {
                    return t.RtlFix();
                }

                var editText = string.Empty;
                // Example: if lines start at 0 and 10 in a 15-character string, characters 0–9 are
                // copied and a line ending is added. Then characters 10–14 are copied as the final
                // line.
                for (int i = 0; i < originalLines.Count; i++)
                {
                    if (i < originalLines.Count - 1)
                    {
                        int startPos = originalLines[i].startCharIdx;
                        int length = originalLines[i + 1].startCharIdx - originalLines[i].startCharIdx;

                        editText += t.Substring(startPos, length);

                        // No break is added when the slice already ends in '\n' or '\r', so an
                        // existing newline is not doubled.
                        if (editText.Length > 0 &&
                            editText[editText.Length - 1] != '\n' && editText[editText.Length - 1] != '\r')
                        {
                            editText += LineEnding;
                        }
                    }
                    else
                    {
                        editText += t.Substring(originalLines[i].startCharIdx);
                    }
                }

                return editText.RtlFix();
            }
            set { base.text = value; }
        }

        /// <summary>
        /// This is the character added at each wrap point; subclasses can change it.
        /// </summary>
        protected char LineEnding = '\n';
        public bool active = true;
    }
}
