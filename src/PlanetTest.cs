/*
 * Shows one planet at a time: PlanetClick(id) activates the 3D object and info UI at index id and
 * hides every other one; an out-of-range id hides all of them.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlanetTest : MonoBehaviour
{
    public List<Planet> Planets;

    public void PlanetClick(int id)
    {
        for (var i = 0; i < Planets.Count; i++)
        {
            if(id ==i)
            {
                Planets[i].Planet3D.SetActive(true);
                Planets[i].PlanetInfoUI.SetActive(true);
            }
            else
            {
                Planets[i].Planet3D.SetActive(false);
                Planets[i].PlanetInfoUI.SetActive(false);
            }

        }
    }
}
