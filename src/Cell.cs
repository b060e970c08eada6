/*
 * Plain per-cell data: position, opened flag, neighbour lists, opened-neighbour count and weight;
 * no behaviour.
 */
using System.Collections.Generic;
using UnityEngine;

public class Cell : MonoBehaviour
{
    public Vector3 Position;
    public bool IsOpened;
    public List<Transform> Adjacents;
    public List<Transform> AllAdjacents;
    public int AdjacentsOpened;
    public int Weight;

}
