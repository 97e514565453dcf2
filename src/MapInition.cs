using UnityEngine;

public class MapInition : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // The results include this object's own transform, so the root is tagged as well.
        foreach (Transform item in GetComponentsInChildren<Transform>())
        {
            item.gameObject.AddComponent<NavMeshSourceTag>();
        }
    }
}
