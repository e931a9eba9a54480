/*
 * Destroys its own GameObject delay seconds after Start, which is two seconds by default; Update
 * and Main are empty.
 */
using UnityEngine;
using Boo.Lang.Runtime;

[System.Serializable]
public class particleDestroy : MonoBehaviour
{
    public float delay = 2f;
    public virtual void Start()
    {
        Object.Destroy(this.gameObject, this.delay);
    }

    public virtual void Update()
    {
    }

    public virtual void Main()
    {
    }
}
