/*
 * At start, reorders transforms by their names parsed as integers, so 2 comes before 10; any
 * non-numeric name makes int.Parse throw.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SortDemo : MonoBehaviour
{
    public List<Transform> transforms;
    void Start()
    {
        transforms = transforms.OrderBy(go => int.Parse(go.name)).ToList();
    }

    void Update()
    {
        
    }
}
