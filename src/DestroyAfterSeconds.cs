using UnityEngine;

public class DestroyAfterSeconds:MonoBehaviour
{
    public float seconds;
    // Use this for initialization
    void Start()
    {
        // Destroys the object a set number of seconds after it starts.
        GameObject.Destroy(this.gameObject, seconds);
    }

}
