/*
 * A named set of colors, indexed by each spot's stored color index.
 */
using UnityEngine;

[System.Serializable]
public class ColorSwatch {

	public string name;
	public Color[] colors = new Color[6];
}
