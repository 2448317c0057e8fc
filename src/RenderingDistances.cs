/*
 * Holds an array of distances reachable through a static Instance. The last object to run Awake
 * becomes the Instance.
 */
using UnityEngine;

public class RenderingDistances : MonoBehaviour {
    public static RenderingDistances Instance;
    public float[] Distances;
    void Awake()
    {
        Instance = this;
    }
}
