/*
 * Exposes one public UILabel field and has no behavior of its own.
 */
using UnityEngine;

public class CutUI_Info : MonoBehaviour {

	public UILabel BosNameLabel;
}
