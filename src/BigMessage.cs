using UnityEngine;

/// <summary>
/// Large message prefab kept by Game (bigMessagePrefab); no script calls into it.
/// </summary>
public class BigMessage : MonoBehaviour {
}
