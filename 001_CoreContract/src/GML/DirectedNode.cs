/*
 * Holds a link reference, its orientation text and a grade-separation number. The parameterless
 * constructor leaves the strings null and GradeSeparation at 0.
 */
using System;
using System.Windows;

namespace Core.Contract.GML
{
    [Serializable()]
    public class DirectedNode
    {
        public DirectedNode(string orientation, string link)
        {
            Orientation = orientation;
            Link = link;
        }
        public DirectedNode()
        {
        }
        public int GradeSeparation { get; set; }
        public string Orientation { get; set; }
        public string Link { get; set; }
    }
}
