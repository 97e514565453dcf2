using UnityEngine;

public class DeleteAfter : MonoBehaviour
{
    public float deadTime = 0.75f;
    // Update is called once per frame
    private void Update()
    {
        // Counts down in seconds; the object is destroyed on the first frame it reaches zero.
        deadTime -= Time.deltaTime;
        if (deadTime <= 0)
        {
            Destroy(gameObject);
        }
    }
}
