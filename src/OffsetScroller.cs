using UnityEngine;

public class OffsetScroller : MonoBehaviour {

	public float fScrollSpeed;
	private Vector2 vSavedOffset;
	
	// Use this for initialization
	void Start () {
		vSavedOffset = GetComponent<Renderer>().sharedMaterial.GetTextureOffset ("_MainTex");
	}
	
	// Update is called once per frame
	void Update () {
		// Repeat wraps into [0,1). For example, speed 0.25 at time 6 gives 1.5, which wraps to
		// 0.5.
		float y = Mathf.Repeat (Time.time * fScrollSpeed, 1);
		Vector2 offset = new Vector2 (y, vSavedOffset.y);
		// This writes the shared material, so every renderer using it scrolls together.
		GetComponent<Renderer>().sharedMaterial.SetTextureOffset ("_MainTex", offset);
	}
}
