/*
 * Defines a traversal order, with serpentine as the value 0x8000, and processing modes numbered 0,
 * 1, 2 and 4.
 */
namespace TalvoTor
{
    public enum TraversalMode : int
    {
        RasterTraversal = 0x0000,

        SerpentineTraversal = 0x8000
    }

    public enum ProcessingMode : int
    {
        Sequential = 0,
        BoundingBox = 1,
        RandomProcessing = 2,
        ContinuousProcessing = 4
    }
}
