/*
 * Anaglyph pairs, saved by StereoManagerJS as 1 and 2, not 0 and 1.
 */
using System;

[Serializable]
public enum stereoColor
{
    RedCyan,
    MagentaGreen
}
