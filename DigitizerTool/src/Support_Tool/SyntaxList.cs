/*
 * Holds a list of strings together with one colour, starting as an empty list and a default Color.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Digitizer_Tool.Support_Tool
{
    public class SyntaxList
    {
        public List<string> m_rgList;
        public Color m_color;
        public SyntaxList()
        {
            m_rgList = new List<string>();
            m_color = new Color();
        }
    }
}
