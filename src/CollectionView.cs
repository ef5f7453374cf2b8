using UnityEngine;

/// <summary>
/// Add this with AddComponent rather than new, because Unity creates MonoBehaviour instances
/// itself.
/// </summary>
public class CollectionView : MonoBehaviour
{
    // Use this for initialization
    private void Start () {
	}
	
	// Update is called once per frame
	private void Update () {
	}
}
