using UnityEngine;

/// <summary>
/// The in-match play guide: a row of pages shown one at a time. Open starts at the first page;
/// the guide's button moves to the next page and closes the guide after the last.
/// </summary>
public class IngamePlayGuideUI : MonoBehaviour
{
	public GameObject[] objPages;

	private int _page;

	public void Open()
	{
		gameObject.SetActive(true);
		ShowPage(0);
	}

	public void OnClick_Next()
	{
		if (_page + 1 < objPages.Length)
			ShowPage(_page + 1);
		else
			gameObject.SetActive(false);
	}

	void ShowPage(int page)
	{
		_page = page;
		for (int i = 0; i < objPages.Length; ++i)
			objPages[i].SetActive(i == page);
	}
}
