using UnityEngine;

/// <summary>
/// A downloaded texture kept in GameRegistry.TextureStore with the url it came from.
/// </summary>
public class stTextureInfo
{
	public string id;
	public string url;
	public Texture2D texture;

	public stTextureInfo(string id, string url, Texture2D texture)
	{
		this.id = id;
		this.url = url;
		this.texture = texture;
	}
}
