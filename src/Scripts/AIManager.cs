/*
 * A component that sets the static Instance in Awake and holds lists of transforms and positions.
 */
using System.Collections.Generic;
using UnityEngine;

public class AIManager : MonoBehaviour
{
    public static AIManager Instance;

    public List<Transform> pudges = new List<Transform>();
    public List<Vector3> locations = new List<Vector3>();

    void Awake()
    {
        Instance = this;
    }
}
