/*
 * Empty component; its only method, Main, has no body.
 */
using UnityEngine;
using Boo.Lang.Runtime;

[System.Serializable]
public class projectile : MonoBehaviour
{
    public virtual void Main()
    {
    }
}
