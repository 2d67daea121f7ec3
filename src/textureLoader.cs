using UnityEngine;

public class textureLoader : MonoBehaviour {
	public string url = "http://images.earthcam.com/ec_metros/ourcams/fridays.jpg";
	// Use this for initialization
	void Start () {
	
	}
	
	/// <summary>
	/// renderer.material gives this object its own material instance, so other cards keep their
	/// textures.
	/// </summary>
	public void LoadTexture(Texture newTexture) {
		renderer.material.mainTexture = newTexture;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
