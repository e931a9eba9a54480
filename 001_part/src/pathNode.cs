/*
 * Stores a position, its own index, a parent index, and gValue and hValue numbers; all three
 * methods are empty.
 */
using UnityEngine;
using Boo.Lang.Runtime;

[System.Serializable]
public class pathNode : MonoBehaviour
{
    public Vector3 pos;
    public int thisIndex;
    public int parentIndex;
    public int gValue;
    public float hValue;
    public virtual void Start()
    {
    }

    public virtual void Update()
    {
    }

    public virtual void Main()
    {
    }
}
