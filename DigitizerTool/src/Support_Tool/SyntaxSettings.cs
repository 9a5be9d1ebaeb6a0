using System.Collections.Generic;
using System.Drawing;

namespace Digitizer_Tool.Support_Tool
{
    /// <summary>
    /// What SyntaxRichTextBox colours and in which colours. The keywords and their colour are
    /// kept in a SyntaxList.
    /// </summary>
    public class SyntaxSettings
    {
        private SyntaxList keywords = new SyntaxList();
        private string comment = "";
        private Color commentColor = Color.Green;
        private Color stringColor = Color.Gray;
        private Color integerColor = Color.Red;
        private bool enableComments = true;
        private bool enableIntegers = true;
        private bool enableStrings = true;

        public List<string> Keywords
        {
            get { return keywords.m_rgList; }
        }

        /// <summary>
        /// Text that starts a comment running to the end of the line; empty means no comments.
        /// </summary>
        public string Comment
        {
            get { return comment; }
            set { comment = value ?? ""; }
        }

        public Color KeywordColor
        {
            get { return keywords.m_color; }
            set { keywords.m_color = value; }
        }

        public Color CommentColor
        {
            get { return commentColor; }
            set { commentColor = value; }
        }

        public Color StringColor
        {
            get { return stringColor; }
            set { stringColor = value; }
        }

        public Color IntegerColor
        {
            get { return integerColor; }
            set { integerColor = value; }
        }

        public bool EnableComments
        {
            get { return enableComments; }
            set { enableComments = value; }
        }

        public bool EnableIntegers
        {
            get { return enableIntegers; }
            set { enableIntegers = value; }
        }

        public bool EnableStrings
        {
            get { return enableStrings; }
            set { enableStrings = value; }
        }
    }
}
