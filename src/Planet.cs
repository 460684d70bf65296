/*
 * Serializable pairing of a 3D object with a UI object, editable in the Inspector wherever it is a
 * field.
 */
using UnityEngine;

[System.Serializable]
public class Planet {
	public GameObject Planet3D;
	public GameObject PlanetInfoUI;
}
