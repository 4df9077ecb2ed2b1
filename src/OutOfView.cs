using UnityEngine;

//Destroys a pig that has fallen through the ground, below the lowest terrain height (0)
public class OutOfView : MonoBehaviour
{
    void Update()
    {
        // The test is strictly below 0, so a pig resting at height 0 is kept.
        if (transform.position.y < 0)
        {
            Destroy(gameObject);
        }
    }
}
