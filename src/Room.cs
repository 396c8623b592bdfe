/*
 * Plain record of a room's x and y index, width and length.
 */
using UnityEngine;

public struct Room
{
    public int xIndex;
    public int yIndex;
    public int width;
    public int length;    
}
