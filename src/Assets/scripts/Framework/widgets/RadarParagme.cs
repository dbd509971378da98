/*
 * Pairs an index with a 3D coordinate.
 */
using UnityEngine;

public class RadarParagme {
    public int index;
    public Vector3 coordinate;
}
