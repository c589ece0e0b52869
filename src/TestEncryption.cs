using UnityEngine;

/// <summary>
/// Empty component; its constructor and lifecycle methods contain no logic.
/// </summary>
public class TestEncryption : MonoBehaviour {

    public TestEncryption()
    {

    }

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
