/*
 * Holds only inspector data for one material entry: indices, a tile texture, name, worth, block
 * health, craft settings and several arrays. Start, Update and Main have no body.
 */
using UnityEngine;
using Boo.Lang.Runtime;

[System.Serializable]
public class material : MonoBehaviour
{
    public int resourceIndex;
    public int objIndex;
    public Texture2D tile;
    public string resourceName;
    public int worth;
    public int block;
    public int blockHealth;
    public bool flamable;
    public string craftedName;
    public float craftTime;
    public string[] workshopTags;
    public string[] crafters;
    public int[] resourceTypes;
    public int[] resourceAmounts;
    public int amountCrafted;
    public int difficulty;
    public string[] info;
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
