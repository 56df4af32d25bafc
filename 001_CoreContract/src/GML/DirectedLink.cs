/*
 * Pairs a link reference with an orientation, both as raw text, and the constructor sets both
 * together.
 */
using System;

namespace Core.Contract.GML
{
    [Serializable()]
    public class DirectedLink
    {
        public DirectedLink(string orientation, string link)
        {
            Orientation = orientation;
            Link = link;
        }

        public string Orientation { get; set; }
        public string Link { get; set; }
    }
}
