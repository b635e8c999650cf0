/*
 * Where a moved node is placed relative to the target node.
 */
using System.Xml.Serialization;

namespace ObvaTor.Core.Model
{
    public enum MoveNodeType
    {
        Inside,
        Before,
        After
    }
}
