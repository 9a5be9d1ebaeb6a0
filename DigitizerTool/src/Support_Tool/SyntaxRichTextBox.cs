using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Digitizer_Tool.Support_Tool
{
    /// <summary>
    /// A RichTextBox that colours keywords, numbers, double-quoted strings and line comments as
    /// its Settings say. Colouring is done on request by ProcessAllLines.
    /// </summary>
    public class SyntaxRichTextBox : RichTextBox
    {
        private SyntaxSettings settings = new SyntaxSettings();
        private Regex keywordRegex;

        public SyntaxRichTextBox(IContainer container)
        {
            if (container != null)
            {
                container.Add(this);
            }
        }

        public SyntaxSettings Settings
        {
            get { return settings; }
            set { settings = value ?? new SyntaxSettings(); }
        }

        /// <summary>
        /// Builds the keyword matcher from Settings.Keywords; call it again after changing them.
        /// Keywords match whole words only.
        /// </summary>
        public void CompileKeywords()
        {
            List<string> words = new List<string>();
            foreach (string keyword in settings.Keywords)
            {
                if (!string.IsNullOrEmpty(keyword))
                {
                    words.Add(Regex.Escape(keyword));
                }
            }

            keywordRegex = words.Count > 0 ? new Regex(@"\b(?:" + string.Join("|", words.ToArray()) + @")\b") : null;
        }

        /// <summary>
        /// Colours the whole text: first everything in ForeColor, then keywords, numbers, strings
        /// and comments, each later kind over the earlier ones. The caret and selection are kept.
        /// </summary>
        public void ProcessAllLines()
        {
            // Mono drops colours set before the window exists, as on a still hidden box.
            if (!IsHandleCreated)
            {
                CreateHandle();
            }

            // Positions come from Text itself, which counts a line break as one character, as
            // Select does.
            string text = Text;
            int selStart = SelectionStart;
            int selLength = SelectionLength;

            Colour(0, text.Length, ForeColor);

            if (keywordRegex != null && !settings.KeywordColor.IsEmpty)
            {
                Colour(keywordRegex, text, settings.KeywordColor);
            }
            if (settings.EnableIntegers)
            {
                Colour(new Regex(@"\b\d+(?:\.\d+)?\b"), text, settings.IntegerColor);
            }
            if (settings.EnableStrings)
            {
                Colour(new Regex("\"[^\"\\r\\n]*\""), text, settings.StringColor);
            }
            if (settings.EnableComments && settings.Comment.Length > 0)
            {
                Colour(new Regex(Regex.Escape(settings.Comment) + @"[^\r\n]*"), text, settings.CommentColor);
            }

            Select(selStart, selLength);
        }

        private void Colour(Regex regex, string text, Color color)
        {
            foreach (Match m in regex.Matches(text))
            {
                Colour(m.Index, m.Length, color);
            }
        }

        private void Colour(int start, int length, Color color)
        {
            Select(start, length);
            SelectionColor = color;
        }
    }
}
